/*
 * Records one synchronization message with its severity, an optional entity identifier and name,
 * and additional field values. The short constructor delegates with a null entity identifier and
 * name.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services
{
    public class AssetSynchronizationLog
    {
        public AssetSynchronizationLog(
            Severity severity,
            LocalizableString message,
            IEnumerable<AssetAdditionalFieldValue> additionalValues = null) :
            this(severity, message, null, null, additionalValues)
        {
        }

        public AssetSynchronizationLog(
            Severity severity,
            LocalizableString message,
            Guid? entityId,
            string entityName,
            IEnumerable<AssetAdditionalFieldValue> additionalValues = null)
        {
            Severity = severity;
            EntityName = entityName;
            EntityId = entityId;
            Message = message;
            // Null additional values become an empty array, and a supplied sequence is copied, so
            // a builder that adds more values afterwards does not change this log.
            AdditionalFieldValues = additionalValues?.ToArray() ?? Array.Empty<AssetAdditionalFieldValue>();
        }

        public Severity Severity { get; }
        public string EntityName { get; }
        public Guid? EntityId { get; }
        public LocalizableString Message { get; }
        public IReadOnlyCollection<AssetAdditionalFieldValue> AdditionalFieldValues { get; }
    }
}
