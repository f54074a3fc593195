/*
 * Pairs an additional field identifier with its string value; JsonConstructor makes
 * System.Text.Json fill the get-only properties through the two-argument constructor.
 */
using System.Text.Json.Serialization;

namespace Lordetro.Em2s.Configuration.Services
{
    public class AssetAdditionalFieldValue
    {
        public AssetAdditionalFieldValue()
        {
        }

        [JsonConstructor]
        public AssetAdditionalFieldValue(string fieldId, string value)
        {
            FieldId = fieldId;
            Value = value;
        }

        public string FieldId { get; }
        public string Value { get; }
    }
}
