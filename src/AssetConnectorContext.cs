/*
 * Carries a connector's identifier and raw file bytes, fixed once initialized.
 */
namespace Lordetro.Em2s.Configuration.Services
{
    public class AssetConnectorContext
    {
        public Guid AssetConnectorId { get; init; }
        public byte[] AssetConnectorFileContent { get; init; }
    }
}
