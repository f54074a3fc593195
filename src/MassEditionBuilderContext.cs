/*
 * Collects mass-edit views, column converters and filters in three lists, in the order they are
 * added. Each is built over the metadata that the injected IModelMetadata gives for its type.
 * GetConfiguration hands all three lists to one MassEditConfiguration.
 */
using FendaVia.Em2s;
using FendaVia.Em2s.Metadata;

namespace Lordetro.Em2s.Configuration.Services
{
    /// <summary>
    /// Keeps the views, column converters and filters that the modules add, each over its type's
    /// metadata from the host's model.
    /// </summary>
    public class MassEditionBuilderContext : IMassEditionBuilderContext
    {
        private readonly IModelMetadata modelMetadata;
        private readonly List<MassEditViewMetadata> views = new List<MassEditViewMetadata>();
        private readonly List<MassEditColumnConverterMetadata> columnConverters = new List<MassEditColumnConverterMetadata>();
        private readonly List<MassEditViewColumnFilter> filters = new List<MassEditViewColumnFilter>();

        public MassEditionBuilderContext(IModelMetadata modelMetadata)
        {
            ArgumentValidation.IsNotNull(modelMetadata, nameof(modelMetadata));
            this.modelMetadata = modelMetadata;
        }

        public MassEditViewMetadata<T> AddView<T>(MassEditViewType viewType, MassEditViewFilterType? filterType, bool enableEntityCreation = false, string rowConverterName = null) where T : IEntityBase
        {
            // The view is stored before it is returned, so columns that the caller chains onto it
            // afterwards are on the same object the list holds.
            var view = new MassEditViewMetadata<T>(viewType, modelMetadata.GetTypeMetadata(typeof(T)), filterType, enableEntityCreation, rowConverterName);
            views.Add(view);
            return view;
        }

        public MassEditColumnConverterMetadata<T> AddObjectColumnConverter<T>() where T : class
        {
            var columnConverter = new MassEditColumnConverterMetadata<T>(modelMetadata.GetTypeMetadata(typeof(T)));
            columnConverters.Add(columnConverter);
            return columnConverter;
        }

        public void Addfilter<T>(MassEditViewFilterType type)
        {
            TypeMetadataBase typeMetadata = modelMetadata.GetTypeMetadata(typeof(T));
            // Only a TypeMetadata carries a display name; a plain TypeMetadataBase gives a null
            // display name, but its data contract full name is still used.
            filters.Add(new MassEditViewColumnFilter(type, (typeMetadata as TypeMetadata)?.DisplayName, typeMetadata.DataContractFullName));
        }

        public MassEditConfiguration GetConfiguration()
        {
            return new MassEditConfiguration(views, columnConverters, filters);
        }
    }
}
