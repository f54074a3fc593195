/*
 * Translate creates a fresh visitor and hands it to each item's Accept, and each Visit overload
 * appends one client DTO for its item kind. Tabs, groups and sections call Translate again for
 * their children, so the children end up inside their container's DTO and not in the outer list.
 */
namespace Lordetro.Em2s.Configuration.Services;

/// <summary>
/// Turns each visited item, with its children, into its client shape and collects the results in
/// visiting order.
/// </summary>
internal class TranslateToClientDTOVisitor : ITranslateToClientDTOVisitor
{
    public List<ClientFormMetadataItem> Items { get; } = [];

    public static List<ClientFormMetadataItem> Translate(IEnumerable<FormMetadataItem> items)
    {
        var visitor = new TranslateToClientDTOVisitor();
        foreach (FormMetadataItem item in items)
        {
            item.Accept(visitor);
        }

        return visitor.Items;
    }

    public void Visit(FormMetadataTab item)
    {
        Items.Add(new ClientFormMetadataTabItem(Translate(item.Items), item.Order, item.DisplayName, item.Name));
    }

    public void Visit(FormMetadataField item)
    {
        // The client flags copy the field's flags under client names. IsHidden is the negation of
        // IsVisible, and IsObjectReadonly and IsCollectionReadonly become IsReadonlyObject and
        // IsReadonlyCollection.
        Items.Add(new ClientFormMetadataField(item.Order, item.DisplayName, item.Name)
        {
            FieldClrTypeFullName = item.ClrTypeFullName,
            DisplayFormat = item.DisplayFormat,
            ShowInAdvancedSection = item.ShowInAdvancedSection,
            IsReadonly = item.IsReadonly,
            IsReadonlyObject = item.IsObjectReadonly,
            IsReadonlyCollection = item.IsCollectionReadonly,
            IsRequired = item.IsRequired,
            IsDropdownList = item.IsDropdownList,
            IsHidden = !item.IsVisible,
            WrapHeaderText = item.WrapHeaderText,
            Color = item.Color
        });
    }

    public void Visit(FormMetadataGroup item)
    {
        // Groups and sections keep IsCollapsed; tabs carry no such flag.
        Items.Add(new ClientFormMetadataGroup(Translate(item.Items), item.Order, item.DisplayName, item.Name, item.IsCollapsed));
    }

    public void Visit(FormMetadataSection item)
    {
        Items.Add(new ClientFormMetadataSection(Translate(item.Items), item.Order, item.DisplayName, item.Name, item.IsCollapsed));
    }
}
