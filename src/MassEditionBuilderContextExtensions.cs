using System.Linq.Expressions;
using FendaVia.Em2s;
using FendaVia.Em2s.TimeSeries;

namespace Lordetro.Em2s.Configuration.Services
{
    /// <summary>Mass edition builder context extensions.</summary>
    public static class MassEditionBuilderContextExtensions
    {
        /// <summary>Adds a standalone mass edit view (asset/reference type).</summary>
        /// <typeparam name="T">Type of the view object.</typeparam>
        /// <param name="service">Builder service context.</param>
        /// <param name="enableEntityCreation">Indicates whether the new entity can be created directly from the view or not.</param>
        /// <param name="rowConverterName">Indicates the name of the row converter used to generate the final output.</param>
        /// <returns>The newly created view.</returns>
        public static MassEditViewMetadata<T> AddEntityView<T>(this IMassEditionBuilderContext service, bool enableEntityCreation = false, string rowConverterName = null) where T : IEntityBase
        {
            ArgumentValidation.IsNotNull(service, nameof(service));
            // When no row converter is given, the view type name in lower case is used, so entity
            // views default to the "asset" converter.
            return service.AddView<T>(MassEditViewType.Asset, null, enableEntityCreation, rowConverterName ?? MassEditViewType.Asset.ToString().ToLowerInvariant());
        }

        /// <summary>Adds a time series mass edit view.</summary>
        /// <typeparam name="T">Type of the view object.</typeparam>
        /// <param name="service">Builder service context.</param>
        /// <returns>The newly created view.</returns>
        public static MassEditViewMetadata<T> AddTimeSeriesView<T>(this IMassEditionBuilderContext service) where T : IEntityBase
        {
            ArgumentValidation.IsNotNull(service, nameof(service));
            // Time series views always filter by source, never allow entity creation and always
            // use the "timeseries" row converter.
            return service.AddView<T>(MassEditViewType.TimeSeries, MassEditViewFilterType.Source, false, MassEditViewType.TimeSeries.ToString().ToLowerInvariant());
        }

        /// <summary>
        /// Adds a time series validator mass edit view.
        /// </summary>
        /// <typeparam name="T">Type of the view object.</typeparam>
        /// <param name="service">Builder service context.</param>
        /// <returns>The newly created view.</returns>
        [Obsolete("The time series validator view concept has been defined for a view that is not available on platform. This method will be removed in the future.")]
        public static MassEditViewMetadata<T> AddTimeSeriesValidatorsView<T>(this IMassEditionBuilderContext service) where T : IEntityBase
        {
            ArgumentValidation.IsNotNull(service, nameof(service));
            // Pairs the Validators view with the Validator filter type, mirroring the time series
            // pairing of view and filter.
            return service.AddView<T>(MassEditViewType.Validators, MassEditViewFilterType.Validator, false, MassEditViewType.Validators.ToString().ToLowerInvariant());
        }

        /// <summary>
        /// Adds a time series source filter to this builder context.
        /// </summary>
        /// <typeparam name="T">Type of the source used to filter the lot entities.</typeparam>
        /// <param name="service">The builder service context.</param>
        /// <returns>Self for method chaining.</returns>
        public static IMassEditionBuilderContext AddSourceFilter<T>(this IMassEditionBuilderContext service) where T : ITimeSeriesSource
        {
            ArgumentValidation.IsNotNull(service, nameof(service));
            // The filter type passed here must match the FilterTypeName of the views that should
            // use it, which is Source for time series views.
            service.Addfilter<T>(MassEditViewFilterType.Source);
            return service;
        }

        /// <summary>
        /// Adds a validator filter to this builder context.
        /// </summary>
        /// <typeparam name="T">Type of the validator used to filter the lot entities.</typeparam>
        /// <param name="service">The builder service context.</param>
        /// <returns>Self for method chaining.</returns>
        [Obsolete("The validator filter concept has been defined for a view that is not available on platform. This method will be removed in the future.")]
        public static IMassEditionBuilderContext AddValidatorsFilter<T>(this IMassEditionBuilderContext service) where T : ValidatorBase<double>
        {
            ArgumentValidation.IsNotNull(service, nameof(service));
            // Registers under the Validator key, the one the validators view points to.
            service.Addfilter<T>(MassEditViewFilterType.Validator);
            return service;
        }

        /// <summary>
        /// Adds a ParentType asset filter to this builder context.
        /// </summary>
        /// <typeparam name="T">ParentType class used to filter the lot entities.</typeparam>
        /// <param name="service">The builder service context.</param>
        /// <returns>Self for method chaining.</returns>
        public static IMassEditionBuilderContext AddParentTypeFilter<T>(this IMassEditionBuilderContext service) where T : class, IEntityBase
        {
            ArgumentValidation.IsNotNull(service, nameof(service));
            // No view added in this file uses the ParentType filter type; a view must name it for
            // this filter to be matched by key.
            service.Addfilter<T>(MassEditViewFilterType.ParentType);
            return service;
        }
    }
}
