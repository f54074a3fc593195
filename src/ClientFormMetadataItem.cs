/*
 * Common base of client form entries, carrying the type string, order, display name and styling.
 */
using FendaVia.Em2s;
using System.Text.Json.Serialization;

namespace Lordetro.Em2s.Configuration.Services;

/// <summary>
/// Registers the four subclasses for System.Text.Json polymorphism, so serializing through this
/// base type writes a type discriminator that uses the same strings the subclasses pass as Type.
/// </summary>
[JsonDerivedType(typeof(ClientFormMetadataField), "field")]
[JsonDerivedType(typeof(ClientFormMetadataGroup), "group")]
[JsonDerivedType(typeof(ClientFormMetadataSection), "section")]
[JsonDerivedType(typeof(ClientFormMetadataTabItem), "tab")]
public abstract class ClientFormMetadataItem
{
    public ClientFormMetadataItem(string type, int? order, LocalizableString displayName)
    {
        Type = type;
        Order = order;
        DisplayName = displayName;
    }

    public string Type { get; set; }
    public int? Order { get; set; }
    public bool WrapHeaderText { get; set; }

    public string Color { get; set; }

    public LocalizableString DisplayName { get; set; }
}
