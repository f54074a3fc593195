using System.Threading.Tasks;

namespace Lordetro.Em2s.Configuration.Services
{
    /// <summary>
    /// A unit of asset synchronization that the provider executes against an AssetConnectorContext.
    /// </summary>
    public interface IAssetSynchronizationEntity
    {
        /// <summary>
        /// When set to true, indicates that this synchronization entity doesn't imply changes to a remote asset repository and therefore requires
        /// both the new version of the asset and the entity before its modification (or null if the asset is a new one)
        /// </summary>
        bool RequiresInput { get; }

        /// <summary>
        /// Synchronizes a asset from an <see cref="AssetTableSynchronizationResult"/> into the provider
        /// </summary>
        /// <param name="context">Context for this synchronization.</param>
        /// <returns>An <see cref="AssetProviderSynchronizationResult"/></returns>
        Task<AssetProviderSynchronizationResult> SynchronizeAsync(AssetConnectorContext context);
    }
}
