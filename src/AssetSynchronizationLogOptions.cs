/*
 * Builds an AssetSynchronizationLog fluently: the internal constructor fixes severity and message,
 * each With, For or Having method mutates this same instance and returns it for chaining, and
 * GetLog creates a log from the current state. GetLog can be called repeatedly, and each call
 * yields a separate log.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services
{
    public class AssetSynchronizationLogOptions
    {
        private readonly LocalizableString message;
        private string entityName;
        private Guid? entityId;
        private readonly List<AssetAdditionalFieldValue> additionalFieldValues = new();

        internal AssetSynchronizationLogOptions(Severity severity, LocalizableString message)
        {
            Severity = severity;
            this.message = message;
        }

        internal Severity Severity { get; }

        public AssetSynchronizationLogOptions WithEntityId(Guid? id)
        {
            entityId = id;
            return this;
        }

        public AssetSynchronizationLogOptions WithEntityName(string name)
        {
            entityName = name;
            return this;
        }

        public AssetSynchronizationLogOptions ForEntity(IEntityBase entity)
        {
            // A null entity clears both the identifier and the name.
            entityId = entity?.Id;
            entityName = entity?.Name;
            return this;
        }

        public AssetSynchronizationLogOptions HavingAdditionalFieldValue(string fieldName, string value)
        {
            // Values are appended without checking for an existing field identifier, so the same
            // field may appear twice in the log.
            additionalFieldValues.Add(new AssetAdditionalFieldValue(fieldName, value));
            return this;
        }

        public AssetSynchronizationLog GetLog()
        {
            return new AssetSynchronizationLog(Severity, message, entityId, entityName, additionalFieldValues);
        }
    }
}
