using System.Text.Json.Serialization;

namespace Lordetro.Em2s.Configuration.Services
{
    /// <summary>Provides metadata about a view filter.</summary>
    public class MassEditViewColumnFilter
    {
        /// <summary>Constructor</summary>
        public MassEditViewColumnFilter(MassEditViewFilterType type, string displayName, string typeName)
        {
            this.Type = type;
            // Lower-cased so it matches the keys of MassEditConfiguration.Filters and the views'
            // FilterTypeName.
            this.FilterTypeName = type.ToString().ToLowerInvariant();
            this.DisplayName = displayName;
            // The enum Type is excluded from JSON; clients see only this string form.
            this.TypeName = typeName;
        }

        /// <summary>Display name of the current filter.</summary>
        public string DisplayName { get; }

        /// <summary>Type name of the current filter.</summary>
        public string FilterTypeName { get; }

        /// <summary>Type of the current filter.</summary>
        [JsonIgnore]
        public MassEditViewFilterType Type { get; }

        /// <summary>Full type name of the current filter.</summary>
        public string TypeName { get; }
    }
}
