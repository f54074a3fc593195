/*
 * Holds what an asset provider reports for one synchronization: entities to add or update,
 * identifiers to delete, three log lists, whether synchronization may proceed, and an
 * additional-fields provider. The constructor copies every sequence into an array or list, so
 * later changes to the caller's sources are not seen.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services
{
    public class AssetProviderSynchronizationResult
    {
        internal AssetProviderSynchronizationResult(
            IEnumerable<IEntityBase> addedEntities,
            IEnumerable<Guid> deletedEntities,
            IEnumerable<IEntityBase> updatedEntities,
            IEnumerable<AssetSynchronizationLog> warnings,
            IEnumerable<AssetSynchronizationLog> errors,
            IEnumerable<AssetSynchronizationLog> informations,
            bool canSynchronize = true,
            IAssetAdditionalFieldsProvider additionalFieldsProvider = null)
        {
            AddedEntities = addedEntities?.ToArray() ?? Array.Empty<IEntityBase>();
            DeletedEntities = deletedEntities?.ToArray() ?? Array.Empty<Guid>();
            UpdatedEntities = updatedEntities?.ToArray() ?? Array.Empty<IEntityBase>();
            // The log sequences must be non-null, because ToList throws on null, whereas null
            // entity sequences fall back to empty arrays.
            Warnings = warnings.ToList();
            Errors = errors.ToList();
            Informations = informations.ToList();
            CanSynchronize = canSynchronize;
            // A null provider is replaced, so AdditionalFieldsProvider is never null.
            AdditionalFieldsProvider = additionalFieldsProvider ?? new DummyAssetAdditionalFieldsProvider();
        }

        public IReadOnlyCollection<IEntityBase> AddedEntities { get; }
        public IReadOnlyCollection<Guid> DeletedEntities { get; }
        public IReadOnlyCollection<IEntityBase> UpdatedEntities { get; }
        public IReadOnlyCollection<AssetSynchronizationLog> Warnings { get; }
        public IReadOnlyCollection<AssetSynchronizationLog> Errors { get; }
        public IReadOnlyCollection<AssetSynchronizationLog> Informations { get; }
        public bool CanSynchronize { get; }
        public IAssetAdditionalFieldsProvider AdditionalFieldsProvider { get; }
    }
}
