/*
 * An additional fields provider that reports no entity values and no entity or log field
 * descriptors, used by Build when nothing is configured.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services;

internal class DummyAssetAdditionalFieldsProvider : IAssetAdditionalFieldsProvider
{
    /// <summary>
    /// The class has no fields, so this one instance can serve every result.
    /// </summary>
    public static DummyAssetAdditionalFieldsProvider Instance { get; } = new();

    public IReadOnlyCollection<AssetAdditionalFieldValue> GetAdditionalEntityFieldsValues(IEntityBase entity)
    {
        return [];
    }

    public IReadOnlyCollection<AssetAdditionalFieldDescriptor> GetAdditionalLogFieldsDescriptors()
    {
        return [];
    }

    public IReadOnlyCollection<AssetAdditionalFieldDescriptor> GetAdditionalEntityFieldsDescriptors()
    {
        return [];
    }
}
