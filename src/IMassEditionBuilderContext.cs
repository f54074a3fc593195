/*
 * Collects mass edit settings: views per entity type with an optional filter type and creation
 * flag, object column converters and filters, then returns them as a MassEditConfiguration.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services
{
    public interface IMassEditionBuilderContext
    {
        MassEditViewMetadata<T> AddView<T>(MassEditViewType viewType, MassEditViewFilterType? filterType, bool enableEntityCreation = false, string rowConverterName = null) where T : IEntityBase;

        MassEditColumnConverterMetadata<T> AddObjectColumnConverter<T>() where T : class;

        void Addfilter<T>(MassEditViewFilterType type);

        MassEditConfiguration GetConfiguration();
    }
}
