using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json.Serialization;
using FendaVia.Em2s;
using Lordetro.Em2s.Configuration.Common;
using FendaVia.Em2s.Metadata;

namespace Lordetro.Em2s.Configuration.Services
{
    /// <summary>Provides metadata about a mass edit table.</summary>
    public class MassEditViewMetadata : MassEditMetadataBase
    {
        /// <summary>Constructor</summary>
        internal MassEditViewMetadata(MassEditViewType viewType, TypeMetadataBase objectType, MassEditViewFilterType? filterType, bool enableEntityCreation = false, string rowConverterName = null) : base(objectType)
        {
            this.RowMembers = new Collection<string>();
            this.ViewType = viewType;
            this.EnableEntityCreation = enableEntityCreation;
            // Null when the view has no filter, so no filter name is set.
            this.FilterTypeName = filterType?.ToString().ToLowerInvariant();
            this.RowConverterName = rowConverterName?.ToLowerInvariant();
            if (objectType is TypeMetadata metadata)
            {
                // Only full TypeMetadata carries a display name; other metadata kinds leave Name
                // null.
                this.Name = (string)metadata.DisplayName;
            }
            this.ReferenceEntityAdditionalProperties = new Collection<string>();
        }

        /// <summary>View Name.</summary>
        public string Name { get; }

        /// <summary>Type of the table.</summary>
        [JsonIgnore]
        public MassEditViewType ViewType { get; }

        /// <summary>Indicates whether the view has the ability to create new entities.</summary>
        public bool EnableEntityCreation { get; }

        /// <summary>Indicates the name of the filter to be used with this view.</summary>
        public string FilterTypeName { get; }

        /// <summary>Indicates the name of the row converter to be used with this view.</summary>
        public string RowConverterName { get; }

        /// <summary>Returns columns used to group rows. First level is the column indicated in the collection.</summary>
        public Collection<string> RowMembers { get; }

        /// <summary>List of value of reference entity that must be displayed in frontend.</summary>
        public Collection<string> ReferenceEntityAdditionalProperties { get; }

        /// <summary>Custom displayname per exposed column.</summary>
        public IDictionary<string, LocalizableString> DataMemberCustomDisplayName { get; } = new Dictionary<string, LocalizableString>();
    }

    /// <summary>Provides metadata about a mass edit table.</summary>
    /// <typeparam name="T">Type of the entity.</typeparam>
    public class MassEditViewMetadata<T> : MassEditViewMetadata where T : IEntityBase
    {
        /// <summary>Constructor</summary>
        public MassEditViewMetadata(MassEditViewType viewType, TypeMetadataBase objectType, MassEditViewFilterType? filterType, bool enableEntityCreation = false, string rowConverterName = null) : base(viewType, objectType, filterType, enableEntityCreation, rowConverterName)
        { }

        /// <summary>Adds a property to the metadata.</summary>
        /// <typeparam name="TProperty">Type of the property.</typeparam>
        /// <param name="expression">Path to the property to expose.</param>
        /// <param name="required">Marks the member as mandatory in the backend. This will not show required asterix on the frontend side.</param>
        /// <param name="readOnly">Marks the member as readonly in the frontend. This will not be a required member.</param>
        /// <param name="displayName">Marks a custom displayname (localized on frontend side).</param>
        /// <returns>Self for easy method chaining.</returns>
        public MassEditViewMetadata<T> Add<TProperty>(Expression<Func<T, TProperty>> expression, bool? required = false, bool? readOnly = false, LocalizableString displayName = null)
        {
            expression.IsNotNull(nameof(expression));
            AddMember(expression, required, readOnly, displayName);
            return this;
        }

        /// <summary>Represents from wich column are grouped rows.</summary>
        /// <typeparam name="TProperty">Type of the property.</typeparam>
        /// <param name="expression">Path to the pivol property.</param>
        /// <returns>Self for easy method chaining.</returns>
        public MassEditViewMetadata<T> AddRowPivot<TProperty>(Expression<Func<T, TProperty>> expression)
        {
            expression.IsNotNull(nameof(expression));
            // Each step of a nested path is converted on its own, so an alias on an intermediate
            // property is honoured.
            var path = GetMemberPath(expression).Select(GetDataMemberName);
            // Example: x => x.Parent.AssetCode gives "parent.assetCode".
            var name = string.Join(".", path);
            // Duplicates are skipped, so the order of the first registration sets the grouping
            // levels.
            if (!RowMembers.Contains(name))
            {
                RowMembers.Add(name);
            }
            return this;
        }

        /// <summary>Represents the name of custom display name registered for provided column.</summary>
        /// <typeparam name="TProperty">Type of the property.</typeparam>
        /// <param name="expression">Path to the pivol property.</param>
        /// <param name="displayName">Custom localizable displayname for provided column.</param>
        /// <returns>Self for easy method chaining.</returns>
        public MassEditViewMetadata<T> ConfigureMemberDisplayName<TProperty>(Expression<Func<T, TProperty>> expression, LocalizableString displayName)
        {
            expression.IsNotNull(nameof(expression));
            var path = GetMemberPath(expression).Select(GetDataMemberName);
            var name = string.Join(".", path);
            // The first display name registered for a path is kept; later calls for the same path
            // are ignored.
            if (!DataMemberCustomDisplayName.ContainsKey(name))
            {
                DataMemberCustomDisplayName.Add(name, displayName);
            }
            return this;
        }

        /// <summary>Indicates them properties to include in the response. This is intended to reduce transmission payload.</summary>
        /// <typeparam name="TProperty">Type of the property.</typeparam>
        /// <param name="expression">Path to the property to expose.</param>
        /// <returns>Self for easy method chaining.</returns>
        public MassEditViewMetadata<T> ConfigureReferenceEntityAdditionalProperties<TProperty>(Expression<Func<T, TProperty>> expression)
        {
            expression.IsNotNull(nameof(expression));
            var path = GetMemberPath(expression).Select(GetDataMemberName);
            var name = string.Join(".", path);
            // A repeated path is added only once.
            if (!ReferenceEntityAdditionalProperties.Contains(name))
            {
                ReferenceEntityAdditionalProperties.Add(name);
            }
            return this;
        }

        /// <summary>Gets the path of the property based on initial lambda expression.</summary>
        /// <typeparam name="TProperty">Type of the property.</typeparam>
        /// <param name="expression">Path to the property.</param>
        /// <returns>Property info list.</returns>
        private IEnumerable<PropertyInfo> GetMemberPath<TProperty>(Expression<Func<T, TProperty>> expression)
        {
            MemberExpression memberExpression = expression.Body as MemberExpression;
            List<PropertyInfo> list = new List<PropertyInfo>();
            // Walks from the outermost member inward, toward the parameter, which yields the path
            // in reverse.
            for (; memberExpression != null; memberExpression = memberExpression.Expression as MemberExpression)
            {
                PropertyInfo propertyInfo = memberExpression.Member as PropertyInfo;
                // Fields along the path are skipped, so they do not appear in the joined name.
                if (propertyInfo != null)
                    list.Add(propertyInfo);
            }
            // Reversed so the path reads from the root property to the leaf.
            list.Reverse();
            return list;
        }
    }
}
