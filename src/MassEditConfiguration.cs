/*
 * Collects the registered view metadata, column converters and view filters into one read-only
 * configuration: views and filters are grouped by their type and keyed by that type's name in
 * lowercase, and converters are kept as an array.
 */
using System.Text.Json.Serialization;
using Lordetro.Em2s.Configuration.Common;

namespace Lordetro.Em2s.Configuration.Services
{
    /// <summary>Mass edit configuration class.</summary>
    public class MassEditConfiguration
    {
        /// <summary>Constructor</summary>
        public MassEditConfiguration(IEnumerable<MassEditViewMetadata> tableMetadata, IEnumerable<MassEditColumnConverterMetadata> columnConverters, IEnumerable<MassEditViewColumnFilter> filters)
        {
            // Views sharing a ViewType end up in one array; for example, two Asset views give the
            // single key "asset" holding both.
            this.Views = tableMetadata.GroupBy(t => t.ViewType)
                                      .Select(g => new { g.Key, Views = g })
                                      .ToDictionary(e => e.Key.ToString().ToLowerInvariant(), e => e.Views.ToArray());
            // Keys are built with the same lowercase ToString used for a view's FilterTypeName, so
            // that name finds its filters here.
            this.Filters = filters.GroupBy(t => t.Type)
                                      .Select(g => new { g.Key, Filters = g })
                                      .ToDictionary(e => e.Key.ToString().ToLowerInvariant(), e => e.Filters.ToArray());
            // ToArray enumerates the source once, so later changes to it do not reach this
            // configuration.
            this.ColumnConverters = columnConverters.ToArray();
        }

        /// <summary>List of mass edit tables available.</summary>
        public IReadOnlyDictionary<string, MassEditViewMetadata[]> Views { get; }

        /// <summary>List of existing view filters.</summary>
        public IReadOnlyDictionary<string, MassEditViewColumnFilter[]> Filters { get; }

        /// <summary>Column converters.</summary>
        public IReadOnlyCollection<MassEditColumnConverterMetadata> ColumnConverters { get; }
    }
}
