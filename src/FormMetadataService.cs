/*
 * Keeps one FormMetadata per CLR type in FormMetadataList. The first ForType call for a type
 * creates it, and each later call gets a builder over the same object, so declarations for one
 * type from several callers land in one place. Builders share the injected IModelMetadata for type
 * lookups. The export methods read the list at call time and turn items into client DTOs through
 * TranslateToClientDTOVisitor.
 */
using System.Collections.ObjectModel;
using FendaVia.Em2s;
using FendaVia.Em2s.Metadata;

namespace Lordetro.Em2s.Configuration.Services;

/// <summary>
/// Holds one FormMetadata per type, declared by the modules through ForType, and exports them in
/// client shape.
/// </summary>
public class FormMetadataService : IFormMetadataService
{
    private readonly IModelMetadata modelMetadata;

    public FormMetadataService(IModelMetadata modelMetadata)
    {
        ValidationHelper.IsNotNull(modelMetadata, nameof(modelMetadata));
        this.modelMetadata = modelMetadata;
    }

    public Collection<FormMetadata> FormMetadataList { get; } = new();

    public BaseFormMetadataBuilder ForType(Type type, AllFieldsBehavior allFieldsBehavior = AllFieldsBehavior.ShowAll)
    {
        // This is the non-generic builder, for types known only at run time; it works on the same
        // stored FormMetadata as the generic overload.
        return new BaseFormMetadataBuilder(GetOrCreateFormMetadata(type, allFieldsBehavior), modelMetadata);
    }

    public FormMetadataBuilder<T> ForType<T>(AllFieldsBehavior allFieldsBehavior = AllFieldsBehavior.ShowAll) where T : class
    {
        return new FormMetadataBuilder<T>(GetOrCreateFormMetadata(typeof(T), allFieldsBehavior), modelMetadata);
    }

    public List<ClientFormMetadata> ExportMetadata()
    {
        return FormMetadataList.Select(ToClientFormMetadata).ToList();
    }

    public List<ClientFormMetadataField> ExportRequiredMetadata()
    {
        // RecursiveSelect yields each item and then its descendants depth first, so a required
        // field inside a section inside a group is found. Such fields are exported as a flat list,
        // without their containers.
        var requiredFields = FormMetadataList.SelectMany(f => f.Items.RecursiveSelect(i => i.Items))
                                             .OfType<FormMetadataField>()
                                             .Where(f => f.IsRequired);

        return TranslateToClientDTOVisitor.Translate(requiredFields).Cast<ClientFormMetadataField>().ToList();
    }

    public ReadOnlyCollection<string> ExportDropDownListTypes()
    {
        // Each type is named by its data contract full name, for example Plant.Pump for the
        // example's Pump under the metadata the example hands in.
        return FormMetadataList.Where(f => f.IsDropDownList)
                               .Select(f => modelMetadata.GetTypeMetadata(f.Type).DataContractFullName)
                               .ToList()
                               .AsReadOnly();
    }

    public bool TryGetFormMetadata(Type entityType, out ClientFormMetadata metadata)
    {
        // Types match exactly, so metadata declared for a base type is not found for a derived
        // one.
        FormMetadata formMetadata = FormMetadataList.FirstOrDefault(f => f.Type == entityType);
        metadata = formMetadata == null ? null : ToClientFormMetadata(formMetadata);

        return metadata != null;
    }

    /// <summary>
    /// A later call for the same type continues its FormMetadata and sets its AllFieldsBehavior.
    /// </summary>
    private FormMetadata GetOrCreateFormMetadata(Type type, AllFieldsBehavior allFieldsBehavior)
    {
        ValidationHelper.IsNotNull(type, nameof(type));
        FormMetadata formMetadata = FormMetadataList.FirstOrDefault(f => f.Type == type);
        if (formMetadata == null)
        {
            formMetadata = new FormMetadata(type);
            FormMetadataList.Add(formMetadata);
        }

        // The behaviour is set on every call, and the parameter defaults to ShowAll. So a later
        // ForType<T>() without the argument resets a behaviour chosen earlier.
        formMetadata.AllFieldsBehavior = allFieldsBehavior;

        return formMetadata;
    }

    /// <summary>
    /// Top-level tabs go to AdditionalRootTabs, every other top-level item to Content.
    /// </summary>
    private ClientFormMetadata ToClientFormMetadata(FormMetadata formMetadata)
    {
        return new ClientFormMetadata(
            TranslateToClientDTOVisitor.Translate(formMetadata.Items.Where(i => i is not FormMetadataTab)),
            TranslateToClientDTOVisitor.Translate(formMetadata.Items.OfType<FormMetadataTab>()),
            modelMetadata.GetTypeMetadata(formMetadata.Type).DataContractFullName,
            formMetadata.FixFirstColumn,
            formMetadata.CanMoveRow)
        {
            // Type is the CLR full name, unlike the data contract name passed above.
            Type = formMetadata.Type.FullName,
            UseTableModeInArray = formMetadata.UseTableModeInArray,
            AllFieldsBehavior = formMetadata.AllFieldsBehavior
        };
    }
}
