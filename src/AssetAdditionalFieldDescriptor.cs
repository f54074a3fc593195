/*
 * Describes an additional field by identifier and display name; both properties are get-only, so
 * the parameterless constructor leaves them null.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services
{
    public class AssetAdditionalFieldDescriptor
    {
        public AssetAdditionalFieldDescriptor()
        {
        }

        public AssetAdditionalFieldDescriptor(string fieldId, LocalizableString fieldDisplayName)
        {
            FieldId = fieldId;
            DisplayName = fieldDisplayName;
        }

        public string FieldId { get; }
        public string DisplayName { get; }
    }
}
