/*
 * Supplies extra asset fields: their values for a given entity, and descriptors of the extra
 * fields for entities and for logs.
 */
using FendaVia.Em2s;
using System.Collections.Generic;

namespace Lordetro.Em2s.Configuration.Services
{
    public interface IAssetAdditionalFieldsProvider
    {
        IReadOnlyCollection<AssetAdditionalFieldValue> GetAdditionalEntityFieldsValues(IEntityBase entity);
        IReadOnlyCollection<AssetAdditionalFieldDescriptor> GetAdditionalEntityFieldsDescriptors();
        IReadOnlyCollection<AssetAdditionalFieldDescriptor> GetAdditionalLogFieldsDescriptors();
    }
}
