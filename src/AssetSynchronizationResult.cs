/*
 * Reports the outcome of one synchronization transaction: its logs, the entities added, deleted
 * and updated, their AssetSynchronizedEntity projections with additional field values and property
 * changes, and descriptors for the additional fields of entities and logs. Unlike the provider
 * result, deleted entities here are full entities rather than identifiers.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services
{
    public class AssetSynchronizationResult
    {
        /// <summary>
        /// Builds a result that carries only logs; all eight remaining collections are passed as
        /// null and become empty arrays.
        /// </summary>
        public AssetSynchronizationResult(Guid transactionId, IReadOnlyCollection<AssetSynchronizationLog> logs) :
            this(transactionId, logs, null, null, null,
                null, null, null, null, null)
        {
        }

        /// <summary>
        /// Null collections are replaced by empty arrays so no property is ever null; non-null
        /// collections are stored as given rather than copied, so changes the caller makes to a
        /// mutable collection stay visible through this result.
        /// </summary>
        public AssetSynchronizationResult(
            Guid transactionId,
            IReadOnlyCollection<AssetSynchronizationLog> logs,
            IReadOnlyCollection<IEntityBase> addedEntities,
            IReadOnlyCollection<IEntityBase> deletedEntities,
            IReadOnlyCollection<IEntityBase> updatedEntities,
            IReadOnlyCollection<AssetSynchronizedEntity> addedAssetSynchronizedEntities,
            IReadOnlyCollection<AssetSynchronizedEntity> deletedAssetSynchronizedEntities,
            IReadOnlyCollection<AssetSynchronizedEntityWithUpdatedProperties> updatedAssetSynchronizedEntities,
            IReadOnlyCollection<AssetAdditionalFieldDescriptor> additionalEntityFields,
            IReadOnlyCollection<AssetAdditionalFieldDescriptor> additionalLogFields)
        {
            TransactionId = transactionId;
            Logs = logs ?? Array.Empty<AssetSynchronizationLog>();
            AddedEntities = addedEntities ?? Array.Empty<IEntityBase>();
            DeletedEntities = deletedEntities ?? Array.Empty<IEntityBase>();
            UpdatedEntities = updatedEntities ?? Array.Empty<IEntityBase>();
            AddedAssetSynchronizedEntities = addedAssetSynchronizedEntities ?? Array.Empty<AssetSynchronizedEntity>();
            DeletedAssetSynchronizedEntities = deletedAssetSynchronizedEntities ?? Array.Empty<AssetSynchronizedEntity>();
            UpdatedAssetSynchronizedEntities = updatedAssetSynchronizedEntities ?? Array.Empty<AssetSynchronizedEntityWithUpdatedProperties>();
            // Entity and log field descriptors are kept in separate lists, so the same identifier
            // may be described in both.
            AdditionalEntityFields = additionalEntityFields ?? Array.Empty<AssetAdditionalFieldDescriptor>();
            AdditionalLogFields = additionalLogFields ?? Array.Empty<AssetAdditionalFieldDescriptor>();
        }

        public Guid TransactionId { get; }
        public IReadOnlyCollection<AssetSynchronizationLog> Logs { get; }
        public IReadOnlyCollection<IEntityBase> AddedEntities { get; }
        public IReadOnlyCollection<IEntityBase> DeletedEntities { get; }
        public IReadOnlyCollection<IEntityBase> UpdatedEntities { get; }
        public IReadOnlyCollection<AssetSynchronizedEntity> AddedAssetSynchronizedEntities { get; }
        public IReadOnlyCollection<AssetSynchronizedEntity> DeletedAssetSynchronizedEntities { get; }
        public IReadOnlyCollection<AssetSynchronizedEntityWithUpdatedProperties> UpdatedAssetSynchronizedEntities { get; }
        public IReadOnlyCollection<AssetAdditionalFieldDescriptor> AdditionalEntityFields { get; }
        public IReadOnlyCollection<AssetAdditionalFieldDescriptor> AdditionalLogFields { get; }
    }
}
