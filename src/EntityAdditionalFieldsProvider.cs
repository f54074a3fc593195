/*
 * Answers additional field queries from a fixed set of field registrations and log field
 * descriptors. The constructor snapshots both sequences into arrays and treats null as empty, so
 * the selector passed in by Build is enumerated once. Entity values are gathered by asking each
 * registration in turn, and entity descriptors come straight from those registrations.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services;

internal class EntityAdditionalFieldsProvider : IAssetAdditionalFieldsProvider
{
    private readonly IReadOnlyCollection<AssetAdditionalFieldDescriptor> logFieldsDescriptors;
    private readonly IReadOnlyCollection<EntityFieldRegistrationsBase> entityFieldsRegistrations;

    public EntityAdditionalFieldsProvider(IEnumerable<EntityFieldRegistrationsBase> entityFieldsRegistrations,
        IEnumerable<AssetAdditionalFieldDescriptor>? logFieldsDescriptors)
    {
        this.logFieldsDescriptors = logFieldsDescriptors?.ToArray() ?? [];
        this.entityFieldsRegistrations = entityFieldsRegistrations?.ToArray() ?? [];
    }

    public IReadOnlyCollection<AssetAdditionalFieldValue> GetAdditionalEntityFieldsValues(IEntityBase entity)
    {
        var entityValues = new List<AssetAdditionalFieldValue>();

        // A registration that finds no matching getter adds nothing, so the values can be fewer
        // than the descriptors; their order follows the registrations.
        foreach (var fieldRegistration in entityFieldsRegistrations)
        {
            if (fieldRegistration.TryGetValue(entity, out var fieldValue))
            {
                entityValues.Add(new AssetAdditionalFieldValue(fieldRegistration.Descriptor.FieldId, fieldValue!));
            }
        }

        return entityValues;
    }

    public IReadOnlyCollection<AssetAdditionalFieldDescriptor> GetAdditionalEntityFieldsDescriptors()
    {
        return entityFieldsRegistrations.Select(r => r.Descriptor).ToArray();
    }

    public IReadOnlyCollection<AssetAdditionalFieldDescriptor> GetAdditionalLogFieldsDescriptors()
    {
        return logFieldsDescriptors;
    }
}
