/*
 * Typed front end to BaseFormMetadataBuilder for a model type T, where properties are picked by
 * lambdas such as x => x.Total instead of strings. Each base method is hidden by one that returns
 * FormMetadataBuilder<T>, so chained calls keep the typed API. Every field created here passes
 * through the private CreateItem, which rejects the names Id, Name and AttachedProperties while a
 * group or section is open and T implements IEntityBase. The open-container count is kept here
 * alongside the base stack, so Begin and End calls must go through this type to keep the two in
 * step.
 */
using FendaVia.Em2s;
using FendaVia.Em2s.Metadata;
using System;
using System.Collections.Immutable;
using System.Linq.Expressions;

namespace Lordetro.Em2s.Configuration.Services;

public class FormMetadataBuilder<T> : BaseFormMetadataBuilder where T : class
{
    /// <summary>
    /// Number of groups and sections opened through this class and not yet ended; only
    /// VerifyProtectedField reads it.
    /// </summary>
    private int containerLevel;
    private readonly IImmutableSet<string> protectedFields = ImmutableHashSet.Create("Id", "Name", "AttachedProperties");

    public FormMetadataBuilder
    (
        FormMetadata formMetadata,
        IModelMetadata modelMetadata
    )
        : base(formMetadata, modelMetadata) { }

    public new FormMetadataBuilder<T> ShowRemainingFields()
    {
        // The cast holds because the base method returns this. Fields added this way go through
        // the base CreateItem, so the protected-name check does not apply to them.
        return (FormMetadataBuilder<T>)base.ShowRemainingFields();
    }

    public new FormMetadataBuilder<T> AsDropDownList()
    {
        return (FormMetadataBuilder<T>)base.AsDropDownList();
    }

    public FormMetadataBuilder<T> Show<TProperty>
    (
        Expression<Func<T, TProperty>> expression,
        int? order = null,
        bool isReadonly = false,
        bool isCollectionReadonly = false,
        LocalizableString displayName = null,
        string displayFormat = null,
        bool isRequired = false,
        bool isObjectReadonly = false,
        bool wrapHeaderText = false,
        string color = null
    )
    {
        ValidationHelper.IsNotNull(expression);
        // Only a plain member-access body is accepted. For example, x => x.Total works, but x =>
        // (object)x.Total is a UnaryExpression, and then the call does nothing.
        MemberExpression memberExpression = expression?.Body as MemberExpression;
        if (memberExpression == null)
        {
            return this;
        }

        (string propertyName, LocalizableString displayNameFromMemberMetadata, bool isRequiredByEntity) = GetMemberNames(typeof(T), memberExpression.Member);

        // Names and attributes come from the accessed member, with T searched for the linked
        // member; for x => x.Address.City that member is City. The OR cannot clear a requirement
        // that comes from an attribute.
        isRequired |= isRequiredByEntity;
        // The field's CLR type is the member's static type. Dropdown is false here; only
        // ShowAsDropdownList sets it.
        CreateItem(propertyName, displayName ?? displayNameFromMemberMetadata, memberExpression.Type.FullName, order, isReadonly, isCollectionReadonly, IsDeclaringAdvancedSection, true, displayFormat, isRequired, isObjectReadonly, false, wrapHeaderText, color);

        return this;
    }

    [Obsolete("Use AsDropdownList() on a target types (that has reasonable volumes) instead.")]
    public FormMetadataBuilder<T> ShowAsDropdownList<TProperty>
    (
        Expression<Func<T, TProperty>> expression,
        int? order = null,
        bool isReadonly = false,
        bool isCollectionReadonly = false,
        LocalizableString displayName = null,
        string displayFormat = null,
        bool isRequired = false
    ) where TProperty : IEntityReference
    {
        ValidationHelper.IsNotNull(expression);
        MemberExpression memberExpression = expression?.Body as MemberExpression;
        if (memberExpression == null)
        {
            return this;
        }

        (string propertyName, LocalizableString displayNameFromMemberMetadata, bool isRequiredByEntity) = GetMemberNames(typeof(T), memberExpression.Member);

        isRequired |= isRequiredByEntity;
        // Works like Show, except that isObjectReadonly is false, isDropdownList is true and
        // TProperty must implement IEntityReference.
        CreateItem(propertyName, displayName ?? displayNameFromMemberMetadata, memberExpression.Type.FullName, order, isReadonly, isCollectionReadonly, IsDeclaringAdvancedSection, true, displayFormat, isRequired, false, true);

        return this;
    }

    public FormMetadataBuilder<T> UseTableModeInArray(bool fixFirstColumn = false, bool canMoveRow = false)
    {
        // Hides the base method and gives both flags a default of false.
        return (FormMetadataBuilder<T>)base.UseTableModeInArray(fixFirstColumn, canMoveRow);
    }

    public FormMetadataBuilder<T> ShowReadOnly<TProperty>(Expression<Func<T, TProperty>> expression, int? order = null)
    {
        return Show(expression, order, true);
    }


    public FormMetadataBuilder<T> ShowReadOnlyObject<TProperty>(Expression<Func<T, TProperty>> expression, int? order = null)
    {
        // Of the positional arguments, only isObjectReadonly is true.
        return Show(expression, order, false, false, null, null, false, true);
    }


    public FormMetadataBuilder<T> ShowRequired<TProperty>(Expression<Func<T, TProperty>> expression, int? order = null)
    {
        return Show(expression, order, isRequired: true);
    }

    public FormMetadataBuilder<T> ShowReadOnlyCollection<TProperty>(Expression<Func<T, TProperty>> expression, int? order = null)
    {
        return Show(expression, order, false, true);
    }


    public FormMetadataBuilder<T> Hide<TProperty>(Expression<Func<T, TProperty>> expression)
    {
        ValidationHelper.IsNotNull(expression);
        MemberExpression memberExpression = expression?.Body as MemberExpression;
        if (memberExpression == null)
        {
            return this;
        }

        (string propertyName, LocalizableString associatedDisplayName, bool _) = GetMemberNames(typeof(T), memberExpression.Member);
        // The field is written as not visible and not required; inside an advanced section
        // CreateItem still marks it advanced.
        return CreateItem(propertyName, associatedDisplayName, memberExpression.Type.FullName, null, false, false, false, false);
    }

    public new FormMetadataBuilder<T> BeginGroup(string groupName, bool isCollapsed = false, int? order = null)
    {
        // The level rises so that fields declared before the matching End are checked for
        // protected names.
        containerLevel++;
        return (FormMetadataBuilder<T>)base.BeginGroup(groupName, isCollapsed, order);
    }

    public new FormMetadataBuilder<T> BeginSection(string sectionName, bool isCollapsed = false, int? order = null)
    {
        containerLevel++;
        return (FormMetadataBuilder<T>)base.BeginSection(sectionName, isCollapsed, order);
    }

    public new FormMetadataBuilder<T> EndGroup()
    {
        // Groups and sections share one count, matching the single base stack.
        containerLevel--;
        return (FormMetadataBuilder<T>)base.EndGroup();
    }

    public new FormMetadataBuilder<T> EndSection()
    {
        containerLevel--;
        return (FormMetadataBuilder<T>)base.EndSection();
    }

    public new FormMetadataBuilder<T> BeginAdvancedSection()
    {
        return (FormMetadataBuilder<T>)base.BeginAdvancedSection();
    }

    public new FormMetadataBuilder<T> EndAdvancedSection()
    {
        return (FormMetadataBuilder<T>)base.EndAdvancedSection();
    }

    public FormMetadataBuilder<T> OrderDerivedType<T1>(int order) where T1 : T
    {
        // The derived type is keyed by its data contract full name from ModelMetadata, used as
        // both item name and type name, with the CLR short name as display text. For example,
        // OrderDerivedType<Car>(2) stores an item named by Car's contract name with order 2.
        string typeName = ModelMetadata.GetTypeMetadata(typeof(T1)).DataContractFullName;
        CreateItem(typeName, LocalizableString.FromString(typeof(T1).Name), typeName, order);

        return this;
    }

    /// <summary>
    /// Hides the base CreateItem only for calls made from this class; base methods such as
    /// ShowRemainingFields still reach the base version.
    /// </summary>
    private new FormMetadataBuilder<T> CreateItem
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
        VerifyProtectedField(propertyName);
        return (FormMetadataBuilder<T>)base.CreateItem(propertyName, displayName, clrTypeFullName, order, isReadonly, isCollectionReadonly, showInAdvancedSection, visible, displayFormat, isRequired, isObjectReadonly, isDropdownList, wrapHeaderText, color);
    }

    private void VerifyProtectedField(string propertyName)
    {
        // The check applies only inside a group or section and only for entity types, so these
        // names are allowed at root level.
        if (containerLevel > 0 && typeof(IEntityBase).IsAssignableFrom(typeof(T)))
        {
            if (protectedFields.Contains(propertyName))
            {
                throw new InvalidOperationException("The property " + propertyName + " isn't allowed in a form metadata section or group. The following properties are protected: " + string.Join(",", protectedFields));
            }
        }
    }
}
