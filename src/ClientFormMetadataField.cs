/*
 * A client form entry typed "field" that carries the property name in Field together with display,
 * read-only, visibility and requirement flags. All values other than Field, Order and DisplayName
 * start at their defaults and are set later through the properties.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services;

public class ClientFormMetadataField(int? order, LocalizableString displayName, string propertyName) : ClientFormMetadataItem("field", order, displayName)
{
    public string Field { get; set; } = propertyName;

    public string FieldClrTypeFullName { get; set; }
    public string DisplayFormat { get; set; }
    public bool ShowInAdvancedSection { get; set; }
    public bool IsReadonly { get; set; }
    public bool IsReadonlyObject { get; set; }
    public bool IsHidden { get; set; }
    public string EnableUsingBooleanField { get; set; }
    public bool IsReadonlyCollection { get; set; }
    public bool IsRequired { get; set; }
    public bool IsDropdownList { get; set; }
}
