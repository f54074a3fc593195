/*
 * Root of a form description for one type, holding the top-level items and form-wide flags, with
 * lookups of items by exact name.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Lordetro.Em2s.Configuration.Services;

public class FormMetadata
{
    public FormMetadata(Type type)
    {
        Type = type;
        Items = new();
    }

    public Type Type { get; private set; }

    public Collection<FormMetadataItem> Items { get; }

    public bool UseTableModeInArray { get; set; }

    public bool IsDropDownList { get; set; }
    public AllFieldsBehavior AllFieldsBehavior { get; set; }
    public bool FixFirstColumn { get; set; }
    public bool CanMoveRow { get; set; }

    public T GetItem<T>(string name) where T : FormMetadataItem
    {
        if (string.IsNullOrWhiteSpace(name))
        {
            return default;
        }

        // SingleOrDefault throws if two items of type T share the name, and a blank name returns
        // null.
        return Items.OfType<T>().SingleOrDefault(i => i.Name.Equals(name, StringComparison.InvariantCulture));
    }

    public T GetOrCreateItem<T>(string name) where T : FormMetadataItem, new()
    {
        if (string.IsNullOrWhiteSpace(name))
        {
            return default;
        }

        // Name matching is case-sensitive and searches only the top-level Items.
        T item = Items.OfType<T>().SingleOrDefault(i => i.Name.Equals(name, StringComparison.InvariantCulture));
        if (item != null)
        {
            return item;
        }

        // The new item is returned without being added to Items, so the caller has to add it.
        T newItem = new()
        {
            Name = name
        };

        return newItem;
    }
}
