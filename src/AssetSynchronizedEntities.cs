/*
 * Represents synchronized entities in a flat, serializable form: identifier, type name, name and
 * additional field values, plus a list of property changes for updated entities. Each property
 * change renders entity references and entity collections by identifier and other values by
 * ToString. A property lacking DataMemberAttribute is flagged read-only and its old and new values
 * stay null.
 */
using FendaVia.Em2s;
using System.Reflection;
using System.Text;
using System.Text.Json.Serialization;
using System.Runtime.Serialization;

namespace Lordetro.Em2s.Configuration.Services;
public class AssetSynchronizedEntity
{
    /// <summary>
    /// This overload takes IReadOnlyCollection and is the one JSON deserialization uses; null
    /// values become an empty array and others are copied.
    /// </summary>
    [JsonConstructor]
    public AssetSynchronizedEntity(
        Guid id,
        string type,
        string name,
        IReadOnlyCollection<AssetAdditionalFieldValue> additionalFieldValues
        )
    {
        Id = id;
        Type = type;
        Name = name;
        AdditionalFieldValues =
            additionalFieldValues?.ToArray() ?? Array.Empty<AssetAdditionalFieldValue>();
    }

    public AssetSynchronizedEntity(Guid id, string type, string name)
        : this(id, type, name, Array.Empty<AssetAdditionalFieldValue>())
    {
    }

    /// <summary>
    /// Converting to an array first makes the call bind to the more specific IReadOnlyCollection
    /// constructor instead of this one.
    /// </summary>
    public AssetSynchronizedEntity(
        Guid id,
        string type,
        string name,
        IEnumerable<AssetAdditionalFieldValue> additionalFieldValues)
        : this(id, type, name, additionalFieldValues?.ToArray())
    {
    }

    public string Type { get; }

    public string Name { get; }

    public Guid Id { get; }


    public IReadOnlyCollection<AssetAdditionalFieldValue> AdditionalFieldValues { get; }
}

public class AssetSynchronizedEntityPropertyChange
{
    public AssetSynchronizedEntityPropertyChange()
    {
    }

    public AssetSynchronizedEntityPropertyChange(EntityPropertyChange propertyChange)
    {
        PropertyName = propertyChange.MemberPath.ToString();
        IsReadOnly = IsReadOnlyMember(propertyChange.MemberPath);
        // Read-only members stop here, so only PropertyName and IsReadOnly are set.
        if (IsReadOnly) return;
        OldValue = FormatValue(propertyChange.OldValue);
        NewValue = FormatValue(propertyChange.NewValue);
    }

    public string OldValue { get; set; }
    public string NewValue { get; set; }
    public string PropertyName { get; set; }
    
    public bool IsReadOnly { get; init; }

    /// <summary>
    /// String is tested before IEnumerable because a string is a sequence of characters and "ab"
    /// would otherwise render as "a, b"; null becomes an empty string.
    /// </summary>
    internal static string FormatValue(object value)
    {
        if (value is null)
            return string.Empty;

        // Handle strings
        if (value is string str)
            return str;

        // Handle EntityReference - use the ID
        if (value is EntityReference entityRef)
            return entityRef.Id.ToString();

        // Handle collections
        if (value is System.Collections.IEnumerable collection)
            return FormatCollectionValue(value, collection);

        // Default: use ToString()
        return value.ToString();
    }

    private static string FormatCollectionValue(object value, System.Collections.IEnumerable collection)
    {
        // Each item is followed by ", " and the final separator is trimmed afterwards: items 1 and
        // 2 give "1, 2, " and then "1, 2", while an empty collection yields an empty string.
        var stringBuilder = new StringBuilder();
        var valueType = value.GetType();

        // Only a constructed EntityCollection<T> matches; every other collection type uses each
        // item's own ToString.
        if (valueType.IsGenericType && valueType.GetGenericTypeDefinition() == typeof(EntityCollection<>))
        {
            // For EntityCollection<T>, get the ID of each entity
            foreach (var item in collection)
            {
                // The element type is known only at runtime, so Id is read through the dynamic
                // binder.
                dynamic entity = item;
                object id = entity.Id;
                stringBuilder.Append(id);
                stringBuilder.Append(", ");
            }
        }
        else
        {
            // For other collections, use the item's ToString()
            foreach (var item in collection)
            {
                // A null item appends nothing, leaving an empty slot such as "1, , 2".
                stringBuilder.Append(item);
                stringBuilder.Append(", ");
            }
        }

        // Remove the trailing ", " if the collection was not empty
        if (stringBuilder.Length >= 2)
            stringBuilder.Remove(stringBuilder.Length - 2, 2);

        return stringBuilder.ToString();
    }

    private static bool IsReadOnlyMember(MemberPath memberPath)
    {
        // An empty path, or a last element that is not a property, counts as writable; a property
        // counts as read-only when it lacks DataMemberAttribute.
        if (memberPath.LastOrDefault() is not MemberElementPath { Member: PropertyInfo propertyInfo }) return false;
        // not have specified attribute
        return propertyInfo.GetCustomAttribute<DataMemberAttribute>() is null;
    }
}

public class AssetSynchronizedEntityWithUpdatedProperties : AssetSynchronizedEntity
{
    [JsonConstructor]
    public AssetSynchronizedEntityWithUpdatedProperties(Guid id,
        string type,
        string name,
        IReadOnlyCollection<AssetAdditionalFieldValue> additionalFieldValues,
        IReadOnlyCollection<AssetSynchronizedEntityPropertyChange> updatedProperties)
        : base(id, type, name, additionalFieldValues)
    {
        // Already converted changes are stored as given, with null becoming an empty array.
        UpdatedProperties = updatedProperties ?? Array.Empty<AssetSynchronizedEntityPropertyChange>();
    }

    public AssetSynchronizedEntityWithUpdatedProperties(Guid id,
        string type,
        string name,
        IReadOnlyCollection<AssetAdditionalFieldValue> additionalFieldValues,
        IReadOnlyCollection<EntityPropertyChange> updatedProperties) : base(id, type, name, additionalFieldValues)
    {
        // Raw changes are converted one by one, so each gets its name, read-only flag and
        // formatted values.
        UpdatedProperties = updatedProperties?.Select(p => new AssetSynchronizedEntityPropertyChange(p)).ToArray() ?? Array.Empty<AssetSynchronizedEntityPropertyChange>();
    }

    public IReadOnlyCollection<AssetSynchronizedEntityPropertyChange> UpdatedProperties { get; }
}
