/*
 * Collects how one additional field gets its value, in one of two modes. In direct mode, Using
 * registers one getter per entity type. In source-system mode, RegisterSourceSystemEntities stores
 * external objects and a comparer that pairs an entity with its external object, and
 * UsingSourceSystem registers getters per external type. GetRegistrations picks the mode from a
 * flag and hands the matching dictionary and list to a registration class. Getters are wrapped so
 * that a type mismatch yields null and a thrown exception becomes an error text.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services;

public sealed class FieldAssetAdditionalFieldsProviderOptions
{
    private readonly string fieldId;
    private readonly LocalizableString fieldDisplayName;
    /// <summary>
    /// Keys are the type arguments given at registration; at lookup, an object can also match a
    /// base class or interface key.
    /// </summary>
    private readonly Dictionary<Type, Func<object, string?>> valueGetterByType = new();
    private readonly Dictionary<Type, Func<object, string?>> sourceSystemValueGetterByType = new();
    private readonly List<object> sourceSystemEntities = [];
    private Func<object, object, bool>? entityComparer;
    /// <summary>
    /// Once set it never resets; it makes GetRegistrations ignore valueGetterByType.
    /// </summary>
    private bool isSourceSystemEntitiesRegistered;

    public FieldAssetAdditionalFieldsProviderOptions(string fieldId, LocalizableString fieldDisplayName)
    {
        this.fieldId = fieldId;
        this.fieldDisplayName = fieldDisplayName;
    }

    public FieldAssetAdditionalFieldsProviderOptions Using<TEntity>(Func<TEntity, string?> valueGetter)
        where TEntity : class, IEntityBase
    {
        // Calling Using after source entities are registered throws; registering source entities
        // after Using does not throw, but those getters then go unused.
        if (isSourceSystemEntitiesRegistered)
        {
            throw new InvalidOperationException(
                $"You cannot register value getter for field '{fieldId}' when source system entities are registered.");
        }

        var entityType = typeof(TEntity);

        // One getter per type: a second Using with the same TEntity throws instead of replacing
        // the first.
        if (valueGetterByType.ContainsKey(entityType))
        {
            throw new InvalidOperationException(
                $"There is already a value getter registered for field '{fieldId}' with {entityType.FullName} entity type.");
        }

        valueGetterByType.Add(entityType, entity => GetValueOrDefaultWrapper(entity, valueGetter));

        return this;
    }

    public FieldAssetAdditionalFieldsProviderOptions RegisterSourceSystemEntities<TEntity, TSourceSystemEntity>(
        IReadOnlyCollection<TSourceSystemEntity> externalSystemEntities, Func<TEntity, TSourceSystemEntity, bool> entityComparator)
        where TEntity : class, IEntityBase
        where TSourceSystemEntity : class
    {
        // Null or empty input throws, so source-system mode always starts with at least one
        // candidate object.
        if (externalSystemEntities is null || externalSystemEntities.Count == 0)
        {
            throw new ArgumentException("External system entities must be provided.", nameof(externalSystemEntities));
        }

        isSourceSystemEntitiesRegistered = true;
        // Repeated calls append more external objects, while the comparer is replaced by the last
        // one given, which also fixes the entity and external types it accepts.
        sourceSystemEntities.AddRange(externalSystemEntities);
        entityComparer = (entity, sourceEntity) => CompareEntitiesWrapper(entity, sourceEntity, entityComparator);

        return this;
    }

    public FieldAssetAdditionalFieldsProviderOptions UsingSourceSystem<TSourceSystemEntity>(Func<TSourceSystemEntity, string?> valueGetter)
        where TSourceSystemEntity : class
    {
        if (!isSourceSystemEntitiesRegistered)
        {
            throw new InvalidOperationException(
                $"You must register source system entities before registering a value getter for field '{fieldId}'.");
        }

        var entityType = typeof(TSourceSystemEntity);

        if (sourceSystemValueGetterByType.ContainsKey(entityType))
        {
            throw new InvalidOperationException(
                $"There is already a value getter registered for field '{fieldId}' with {entityType.FullName} entity type.");
        }

        sourceSystemValueGetterByType.Add(entityType, entity => GetValueOrDefaultWrapper(entity, valueGetter));

        return this;
    }

    internal EntityFieldRegistrationsBase GetRegistrations()
    {
        if (isSourceSystemEntitiesRegistered)
        {
            // The comparer is assigned in the same call that sets the flag, so it is not null on
            // this branch.
            return new SourceSystemEntityFieldRegistrations(fieldId, fieldDisplayName, sourceSystemValueGetterByType, sourceSystemEntities, entityComparer!);
        }

        return new EntityFieldRegistrations(fieldId, fieldDisplayName, valueGetterByType);
    }

    /// <summary>
    /// Returns null when the object is not a TEntity, so a getter never receives another type's
    /// object. An exception from the getter is not propagated; its message becomes the field value,
    /// naming the entity and its id when the object is an IEntityBase.
    /// </summary>
    private static string? GetValueOrDefaultWrapper<TEntity>(object entity, Func<TEntity, string?>? valueGetter) where TEntity : class
    {
        if (entity is not TEntity expectedTypeEntity)
        {
            return null;
        }

        try
        {
            return valueGetter?.Invoke(expectedTypeEntity);
        }
        catch (Exception ex)
        {
            if (entity is IEntityBase ie)
            {
                return $"Error resolving value for entity '{ie.Name}' ({ie.Id}) as a '{typeof(TEntity).FullName}'. " +
                    $"Exception message: {ex.Message}";
            }

            return $"Error resolving value for the system entity of type '{entity.GetType().FullName}'. Exception message: {ex.Message}";
        }
    }

    private static bool CompareEntitiesWrapper<TEntity, TSourceSystemEntity>(object entity, object sourceEntity,
        Func<TEntity, TSourceSystemEntity, bool> entityComparator)
        where TEntity : class
        where TSourceSystemEntity : class
    {
        // A type mismatch on either side, or a null comparator, counts as no match, so the search
        // over external objects simply skips that pair.
        if (entity is not TEntity expectedTypeEntity)
        {
            return false;
        }

        if (sourceEntity is not TSourceSystemEntity expectedTypeSourceEntity)
        {
            return false;
        }

        if (entityComparator is null)
        {
            return false;
        }

        return entityComparator(expectedTypeEntity, expectedTypeSourceEntity);
    }
}
