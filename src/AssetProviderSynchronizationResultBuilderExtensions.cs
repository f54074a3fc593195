/*
 * Single-item and entity-aware shorthands over the builder's collection and logging methods. Each
 * one wraps its argument in a one-element collection, or wraps the caller's log callback in one
 * that fills in entity details first. It returns whatever the builder returns, and the
 * null-conditional call makes the result null when the builder is null.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services;

public static class AssetProviderSynchronizationResultBuilderExtensions
{
    public static AssetProviderSynchronizationResultBuilder WithAddedEntity(this AssetProviderSynchronizationResultBuilder resultBuilder,
        IEntityBase addedEntity)
    {
        ValidationHelper.IsNotNull(addedEntity);

        return resultBuilder?.WithAddedEntities([addedEntity]);
    }

    public static AssetProviderSynchronizationResultBuilder WithUpdatedEntity(this AssetProviderSynchronizationResultBuilder resultBuilder,
        IEntityBase updatedEntity)
    {
        ValidationHelper.IsNotNull(updatedEntity);

        return resultBuilder?.WithUpdatedEntities([updatedEntity]);
    }

    public static AssetProviderSynchronizationResultBuilder WithDeletedEntity(this AssetProviderSynchronizationResultBuilder resultBuilder,
        Guid entityId)
    {
        return resultBuilder?.WithDeletedEntities([entityId]);
    }

    public static AssetProviderSynchronizationResultBuilder AddLogEntry(this AssetProviderSynchronizationResultBuilder resultBuilder, Severity severity,
        LocalizableString message, IEntityBase entity, Action<AssetSynchronizationLogOptions>? options = null)
    {
        // The entity is set before the caller's callback runs, so that callback can still override
        // what ForEntity filled in.
        return resultBuilder?.AddLogEntry(severity, message, opt =>
        {
            opt.ForEntity(entity);

            options?.Invoke(opt);
        });
    }

    public static AssetProviderSynchronizationResultBuilder AddLogEntry(this AssetProviderSynchronizationResultBuilder resultBuilder, Severity severity,
        LocalizableString message, Guid entityId, string entityName, Action<AssetSynchronizationLogOptions>? options = null)
    {
        // Id and name are set first; the caller's callback runs afterwards and may overwrite
        // either.
        return resultBuilder?.AddLogEntry(severity, message, opt =>
        {
            opt.WithEntityId(entityId)
                .WithEntityName(entityName);

            options?.Invoke(opt);
        });
    }
}
