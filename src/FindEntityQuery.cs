/*
 * A settable carrier for entity search criteria: types, attributes, keywords and an optional
 * version id.
 */
namespace Lordetro.Em2s.Configuration.Services
{
    public class FindEntityQuery
    {
        public string[] Types { get; set; }
        public string[] Attributes { get; set; }
        public string Keywords { get; set; }
        public int? VersionId { get; set; }
    }
}
