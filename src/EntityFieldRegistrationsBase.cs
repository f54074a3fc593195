/*
 * Holds one additional field's descriptor and a map from type to value getter, and resolves a
 * field value for an object by its runtime type. Subclasses override TryGetValue to filter or
 * redirect the object before the base lookup runs.
 */
using System.Collections.Immutable;
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services;

internal abstract class EntityFieldRegistrationsBase
{
    private readonly IReadOnlyDictionary<Type, Func<object, string>> valueGetterByType;

    protected EntityFieldRegistrationsBase(string fieldId, LocalizableString displayName,
        IReadOnlyDictionary<Type, Func<object, string>>? valueGetterByType)
    {
        Descriptor = new AssetAdditionalFieldDescriptor(fieldId, displayName);
        // A null map becomes empty, so every lookup then reports no value; a given map is kept by
        // reference, not copied.
        this.valueGetterByType = valueGetterByType ?? ImmutableDictionary<Type, Func<object, string>>.Empty;
    }

    public AssetAdditionalFieldDescriptor Descriptor { get; }

    public virtual bool TryGetValue(object entity, out string? fieldValue)
    {
        var targetType = entity.GetType();
        fieldValue = null;

        if (valueGetterByType.TryGetValue(targetType, out var exactMatchGetter))
        {
            // True means a getter ran, even if that getter returned null.
            fieldValue = exactMatchGetter(entity);

            return true;
        }

        // Without an exact key, the first key the dictionary yields that the runtime type is
        // assignable to is used, such as a registered base class or interface; if several keys
        // qualify, dictionary order decides which one wins.
        var assignableTypeMatch = valueGetterByType.Keys.FirstOrDefault(t => t.IsAssignableFrom(targetType));

        if (assignableTypeMatch is not null)
        {
            fieldValue = valueGetterByType[assignableTypeMatch](entity);

            return true;
        }

        return false;
    }
}
