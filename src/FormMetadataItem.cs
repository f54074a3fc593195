/*
 * Shared state of every form metadata node, from fields to containers, including child Items and a
 * visitor hook.
 */
using FendaVia.Em2s;
using System.Collections.ObjectModel;

namespace Lordetro.Em2s.Configuration.Services;

public abstract class FormMetadataItem
{
    protected FormMetadataItem()
    {
        Items = new();
    }

    public string Name { get; set; }

    public LocalizableString DisplayName { get; set; }

    public int? Order { get; set; }

    public bool IsReadonly { get; set; }
    public bool IsObjectReadonly { get; set; }
    public bool IsCollectionReadonly { get; set; }

    public string ClrTypeFullName { get; set; }

    public bool IsVisible { get; set; }

    public bool IsRequired { get; set; }
    public bool WrapHeaderText { get; set; }

    public string Color { get; set; }

    /// <summary>
    /// Every item gets its own child collection, though the builder adds children only to
    /// containers and the root.
    /// </summary>
    public virtual Collection<FormMetadataItem> Items { get; private set; }

    /// <summary>
    /// Each subclass calls the visitor overload for its own type.
    /// </summary>
    public abstract void Accept(ITranslateToClientDTOVisitor visitor);
}
