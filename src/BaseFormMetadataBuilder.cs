/*
 * Builds a FormMetadata tree that describes how a type's properties appear on a form, through
 * chained calls that each return the builder. Property names, display names and required flags are
 * read by reflection from DataMember, LocalizableDisplayName and Required attributes. Each Show or
 * Hide becomes a FormMetadataField set up by CreateItem. A stack of open groups and sections
 * decides where new items go: Begin calls push a container and End calls pop it, so they must be
 * paired and closed innermost first. The advanced-section flag is kept apart from the stack and
 * marks every field created while it is set.
 */
using FendaVia.Em2s;
using FendaVia.Em2s.Metadata;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Lordetro.Em2s.Configuration.Services;

public class BaseFormMetadataBuilder
{
    /// <summary>
    /// Open containers with the innermost on top; when the stack is empty, items go into the root
    /// Items of formMetadata.
    /// </summary>
    private readonly Stack<FormMetadataContainer> formMetadataContainers;
    private readonly FormMetadata formMetadata;

    public BaseFormMetadataBuilder
    (
        FormMetadata formMetadata,
        IModelMetadata modelMetadata
    )
    {
        this.formMetadata = formMetadata;
        ModelMetadata = modelMetadata;

        IsDeclaringAdvancedSection = false;

        formMetadataContainers = [];
    }

    protected IModelMetadata ModelMetadata { get; }

    protected bool IsDeclaringAdvancedSection { get; set; }

    public BaseFormMetadataBuilder ShowRemainingFields()
    {
        // Gathers the fields already declared, read from formMetadata.Items through
        // RecursiveSelect over each item's Items, so that only properties not yet shown or hidden
        // are added. The name match here ignores case, so a declared "name" field also covers a
        // "Name" property.
        List<FormMetadataField> allDeclaredItems = formMetadata.Items
                                                               .RecursiveSelect(t => t.Items)
                                                               .OfType<FormMetadataField>()
                                                               .ToList();
        // Each remaining property with a public getter becomes a visible field in the current
        // container, with no order value, and is marked advanced when added inside
        // BeginAdvancedSection.
        GetAllProperties(formMetadata.Type)
           .Select(prop => (names: GetMemberNames(formMetadata.Type, prop), prop.PropertyType))
           .ToList()
           .Where(property => !allDeclaredItems.Any(d => d.Name.Equals(property.names.propertyName, StringComparison.InvariantCultureIgnoreCase)))
           .ForEach(property => CreateItem(property.names.propertyName, property.names.associatedDisplayName, property.PropertyType.FullName, showInAdvancedSection: IsDeclaringAdvancedSection, isRequired: property.names.isRequired));

        return this;
    }

    public BaseFormMetadataBuilder AsDropDownList()
    {
        // Only types assignable to EntityBase can be marked as a dropdown list; any other type
        // throws before the flag is set.
        if (!typeof(EntityBase).IsAssignableFrom(formMetadata.Type))
        {
            throw new ArgumentException("The specified type '" + formMetadata.Type.FullName + "' is not an entity reference.");
        }

        formMetadata.IsDropDownList = true;

        return this;
    }

    public BaseFormMetadataBuilder Show
    (
        string propertyName,
        int? order = null,
        bool isReadonly = false,
        bool isCollectionReadonly = false,
        LocalizableString displayName = null,
        string displayFormat = null,
        bool isRequired = false,
        bool isObjectReadonly = false,
        bool isDropdownList = false,
        bool wrapHeaderText = false,
        string color = null
    )
    {
        ValidationHelper.IsNotNull(propertyName);
        // Type.GetProperty(string) matches public properties by exact, case-sensitive name, so a
        // non-public or misspelled name throws below.
        PropertyInfo propertyInfo = formMetadata.Type.GetProperty(propertyName);
        if (propertyInfo == null)
        {
            throw new ArgumentException("Cannot find " + propertyName + " in type " + formMetadata.Type.FullName);
        }

        (string name, LocalizableString displayNameFromMemberMetadata, bool isRequiredByEntity) = GetMemberNames(formMetadata.Type, propertyInfo);

        // The OR only adds, so passing false cannot clear a requirement that comes from a Required
        // attribute.
        isRequired |= isRequiredByEntity;
        // An explicit displayName takes precedence over the attribute or the fallback to the
        // property name.
        CreateItem(name, displayName ?? displayNameFromMemberMetadata, propertyInfo.PropertyType.FullName, order, isReadonly, isCollectionReadonly, IsDeclaringAdvancedSection, true, displayFormat, isRequired, isObjectReadonly, isDropdownList, wrapHeaderText, color);

        return this;
    }

    public BaseFormMetadataBuilder UseTableModeInArray(bool fixFirstColumn, bool canMoveRow)
    {
        formMetadata.FixFirstColumn   = fixFirstColumn;
        formMetadata.CanMoveRow       = canMoveRow;
        formMetadata.UseTableModeInArray = true;

        return this;
    }

    public BaseFormMetadataBuilder ShowReadOnlyObject(string propertyName, int? order = null)
    {
        // Of the positional arguments, only the eighth, isObjectReadonly, is true.
        return Show(propertyName, order, false, false, null, null, false, true);
    }

    public BaseFormMetadataBuilder ShowReadOnly(string propertyName, int? order = null)
    {
        return Show(propertyName, order, true);
    }

    public BaseFormMetadataBuilder ShowRequired(string propertyName, int? order = null)
    {
        return Show(propertyName, order, isRequired: true);
    }

    public BaseFormMetadataBuilder ShowReadOnlyCollection(string propertyName, int? order = null)
    {
        return Show(propertyName, order, false, true);
    }

    public BaseFormMetadataBuilder Hide(string propertyName)
    {
        ValidationHelper.IsNotNull(propertyName);
        PropertyInfo propertyInfo = formMetadata.Type.GetProperty(propertyName);
        if (propertyInfo == null)
        {
            throw new ArgumentException("Cannot find " + propertyName + " in type " + formMetadata.Type.FullName);
        }

        (string name, LocalizableString displayName, bool _) = GetMemberNames(formMetadata.Type, propertyInfo);
        // Passes visible false and isRequired false; CreateItem still marks the field advanced
        // when this is called inside an advanced section.
        return CreateItem(name, displayName, propertyInfo.PropertyType.FullName, null, false, false, false, false);
    }

    public BaseFormMetadataBuilder BeginGroup(string groupName, bool isCollapsed = false, int? order = null)
    {
        return CreateContainer<FormMetadataGroup>(groupName, isCollapsed, order);
    }

    public BaseFormMetadataBuilder BeginSection(string sectionName, bool isCollapsed = false, int? order = null)
    {
        return CreateContainer<FormMetadataSection>(sectionName, isCollapsed, order);
    }

    public BaseFormMetadataBuilder EndGroup()
    {
        EndContainer();

        return this;
    }

    public BaseFormMetadataBuilder EndSection()
    {
        // Both End calls just pop the top container, so EndSection can close a group and EndGroup
        // can close a section.
        return EndGroup();
    }

    public BaseFormMetadataBuilder BeginAdvancedSection()
    {
        // This is not a container, only a flag that CreateItem reads, so it does not nest and a
        // single EndAdvancedSection clears it.
        IsDeclaringAdvancedSection = true;

        return this;
    }

    public BaseFormMetadataBuilder EndAdvancedSection()
    {
        IsDeclaringAdvancedSection = false;

        return this;
    }

    protected static (string propertyName, LocalizableString associatedDisplayName, bool isRequired) GetMemberNames(Type type, MemberInfo memberInfo)
    {
        ValidationHelper.IsNotNull(memberInfo);

        // A DataMember name replaces the CLR name; for example, a property Total with
        // [DataMember(Name = "total")] yields "total".
        string name = memberInfo.GetCustomAttribute<DataMemberAttribute>()?.Name ?? memberInfo.Name;

        // Looks for a property whose DataMember name equals the resolved name, for example another
        // property tagged [DataMember(Name = "Amount")] for an unattributed Amount. That
        // property's display name and Required attribute serve as fallbacks.
        MemberInfo linkedMember = GetLinkedMember(type, name);

        LocalizableString displayName = GetDisplayName(memberInfo) ?? GetDisplayName(linkedMember);
        bool              isRequired  = HasRequiredAttribute(memberInfo) || HasRequiredAttribute(linkedMember);

        // When no display-name attribute is found, the resolved name itself becomes the display
        // text.
        return (name, displayName ?? LocalizableString.FromString(name), isRequired);
    }

    protected static bool HasRequiredAttribute(MemberInfo memberInfo)
    {
        if (memberInfo == null)
            return false;

        return memberInfo.GetCustomAttribute<RequiredAttribute>() != null;
    }

    protected BaseFormMetadataBuilder CreateItem
    (
        string propertyName,
        LocalizableString displayName,
        string clrTypeFullName,
        int? order = null,
        bool isReadonly = false,
        bool isCollectionReadonly = false,
        bool showInAdvancedSection = false,
        bool visible = true,
        string displayFormat = null,
        bool isRequired = false,
        bool isObjectReadonly = false,
        bool isDropdownList = false,
        bool wrapHeaderText = false,
        string color = null
    )
    {
        if (string.IsNullOrWhiteSpace(propertyName))
        {
            // Nothing to do
            return this;
        }

        // The lookup covers only the root Items. A field found there is updated in place;
        // otherwise a new field is made and is stored only when AddItemToCurrentContainer runs.
        FormMetadataField field = formMetadata.GetOrCreateItem<FormMetadataField>(propertyName);
        if (field == null)
        {
            throw new InvalidOperationException(string.Format(ConfigurationResources.InvalidName, propertyName));
        }

        // An earlier order is kept when none is given, while every other setting below is
        // overwritten on each call.
        if (order != null)
        {
            field.Order = order;
        }

        field.IsReadonly = isReadonly;
        field.IsObjectReadonly = isObjectReadonly;
        field.IsCollectionReadonly = isCollectionReadonly;
        // Inside BeginAdvancedSection the field is advanced whatever the caller passed.
        field.ShowInAdvancedSection = IsDeclaringAdvancedSection || showInAdvancedSection;
        field.IsVisible = visible;
        field.DisplayName = displayName;
        field.DisplayFormat = displayFormat;
        field.IsRequired = isRequired;
        field.ClrTypeFullName = clrTypeFullName;
        field.IsDropdownList = isDropdownList;
        field.WrapHeaderText = wrapHeaderText;
        field.Color = color;

        AddItemToCurrentContainer(field);

        return this;
    }

    private static MemberInfo GetLinkedMember(Type type, string memberName)
    {
        return ReflectionHelper.GetProperties(type)
                          .FirstOrDefault(pr => pr.GetCustomAttributes<DataMemberAttribute>()
                                                                .FirstOrDefault()?.Name == memberName);
    }

    private static LocalizableString GetDisplayName(MemberInfo memberInfo)
    {
        if (memberInfo == null)
            return null;

        return memberInfo.GetCustomAttribute<LocalizableDisplayNameAttribute>()?.LocalizableDisplayName;
    }

    private static IEnumerable<PropertyInfo> GetAllProperties(Type type)
    {
        return ReflectionHelper.GetProperties(type)
                   .Where(p => p.GetMethod?.IsPublic ?? false);
    }

    /// <summary>
    /// An item already in the current container is not added again.
    /// </summary>
    private void AddItemToCurrentContainer(FormMetadataItem item)
    {
        // Contains uses default equality, which is reference equality here because these item
        // types override no Equals.
        var items = formMetadataContainers.Count > 0 ? formMetadataContainers.Peek().Items : formMetadata.Items;
        if (!items.Contains(item))
        {
            items.Add(item);
        }
    }

    private BaseFormMetadataBuilder CreateContainer<TContainer>(string containerName, bool isCollapsed = false, int? order = null) where TContainer : FormMetadataContainer, new()
    {
        ValidationHelper.IsNotNull(containerName);
        TContainer container = formMetadata.GetOrCreateItem<TContainer>(containerName);
        if (container == null)
        {
            throw new InvalidOperationException(string.Format(ConfigurationResources.InvalidName, containerName));
        }

        container.IsCollapsed = isCollapsed;
        if (order != null)
        {
            container.Order = order;
        }

        // The container is added to its parent before it is pushed, so it lands in the enclosing
        // container or the root rather than in itself. The push then makes it the target for the
        // items that follow.
        AddItemToCurrentContainer(container);
        formMetadataContainers.Push(container);

        return this;
    }

    private void EndContainer()
    {
        // Stack.Pop throws InvalidOperationException when no container is open, so an End call
        // without a matching Begin fails.
        formMetadataContainers.Pop();
    }
}
