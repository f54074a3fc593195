using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using Lordetro.Em2s.Configuration.Common;
using FendaVia.Em2s;
using FendaVia.Em2s.Metadata;

namespace Lordetro.Em2s.Configuration.Services
{
    /// <summary>Provides metadata about Mass Edit behavior and IHM (Table and column converters).</summary>
    public class MassEditMetadataBase
    {
        /// <summary>
        /// Keyed by the exposed camel-case member name, so two expressions that resolve to the same
        /// data member name merge into one entry.
        /// </summary>
        readonly Dictionary<string, MassEditMetadataMember> _members = new Dictionary<string, MassEditMetadataMember>();
        /// <summary>Constructor</summary>
        internal MassEditMetadataBase(TypeMetadataBase objectType)
        {
            // The data contract full name is exposed rather than the CLR type name.
            TypeName = objectType.DataContractFullName;
        }

        /// <summary>Name of the Type of the exposed entity.</summary>
        public string TypeName { get; }

        /// <summary>Names of the members exposed for Mass Edition.</summary>
        public IReadOnlyCollection<string> Members
        {
            get { return _members.Values.Select(m => m.MemberName).ToList(); }
        }

        /// <summary>Names of the required members exposed for Mass Edition.</summary>
        public IReadOnlyCollection<string> RequiredMembers
        {
            get { return _members.Values.Where(m => m.Required).Select(m => m.MemberName).ToList(); }
        }

        /// <summary>Names of the readonly members exposed for Mass Edition.</summary>
        public IReadOnlyCollection<string> ReadOnlyMembers
        {
            get { return _members.Values.Where(m => m.ReadOnly).Select(m => m.MemberName).ToList(); }
        }

        /// <summary>Names of the members exposed for Mass Edition with a custom display name.</summary>
        public IReadOnlyDictionary<string, LocalizableString> MembersDisplayNames
        {
            // Only members given a custom display name appear here; others keep their default
            // label.
            get { return _members.Values.Where(m => m.DisplayName != null).ToDictionary(m => m.MemberName, m => m.DisplayName); }
        }

        /// <summary>Gets all the members.</summary>
        /// <returns>All the members.</returns>
        public IReadOnlyCollection<MassEditMetadataMember> GetMembers()
        {
            return _members.Values;
        }

        /// <summary>Adds a member to be exposed in the mass edit configuration.</summary>
        /// <param name="expression">Path to the member to expose.</param>
        /// <param name="required">Indicates if the column is required.</param>
        /// <param name="readOnly">Indicates if the column is read-only.</param>
        /// <param name="displayName">Indicates custom display name for this column.</param>
        protected void AddMember(LambdaExpression expression, bool? required = false, bool? readOnly = false, LocalizableString displayName = null)
        {
            expression.IsNotNull(nameof(expression));
            var propertyInfo = GetPropertyInfo(expression);
            var name = GetDataMemberName(propertyInfo);
            // Re-adding a member merges with the earlier entry instead of replacing it.
            if (_members.TryGetValue(name, out var previous))
            {
                previous = previous
                           with {
                                   // Required and ReadOnly can only be switched on by a later
                                   // call, never back off; a null flag counts as false.
                                   Required = previous.Required || (required ?? false),
                                   ReadOnly = previous.ReadOnly || (readOnly ?? false),
                                   DisplayName = displayName ?? previous.DisplayName,
                               };
                // Records are immutable, so the merged copy has to be written back into the
                // dictionary.
                _members[name] = previous;
            }
            else
            {
                _members[name] = new MassEditMetadataMember(name, propertyInfo, required ?? false, readOnly ?? false, displayName);
            }
        }

        /// <summary>Gets the member name of the property based on initial lambda expression.</summary>
        /// <param name="expression">Path to the property.</param>
        /// <returns>Member name.</returns>
        protected string GetDataMemberName(LambdaExpression expression)
        {
            var propertyInfo = GetPropertyInfo(expression);
            return GetDataMemberName(propertyInfo);
        }

        /// <summary>Gets the member name based on datamember surrogate name or property name.</summary>
        /// <param name="propertyInfo">Path to the property.</param>
        /// <returns>Member name in camel case.</returns>
        protected string GetDataMemberName(PropertyInfo propertyInfo)
        {
            var name = propertyInfo.Name;
            // The Name argument of a DataMember attribute is taken as the name; an attribute
            // without it is ignored.
            var dataMemberName = propertyInfo.CustomAttributes
                                   .Where(a => a.AttributeType.Equals(typeof(DataMemberAttribute)) && a.NamedArguments.Count > 0)
                                   .Select(a => a.NamedArguments.FirstOrDefault(n => n.MemberName == nameof(DataMemberAttribute.Name)).TypedValue.Value?.ToString())
                                   .FirstOrDefault();
            // An empty alias falls back to the property name.
            if (!String.IsNullOrEmpty(dataMemberName))
            {
                name = dataMemberName;
            }
            // Example: a property "AssetCode" with no alias is exposed as "assetCode".
            return name.ToCamelCase();
        }

        /// <summary>Gets the property based on initial lambda expression.</summary>
        /// <param name="expression">Path to the property.</param>
        /// <returns>Property info.</returns>
        private PropertyInfo GetPropertyInfo(LambdaExpression expression)
        {
            // Returns null when the body is not a direct property access, for example a method
            // call or a field.
            return (expression.Body as MemberExpression)?.Member as PropertyInfo;
        }

        /// <summary>Provides metadata about a mass edit member.</summary>
        /// <param name="MemberName">Member name or alias, as exposed to the frontend.</param>
        /// <param name="PropertyInfo">The related property info.</param>
        /// <param name="Required">Is this member mandatory ?</param>
        /// <param name="ReadOnly">Is this member read-only ?</param>
        /// <param name="DisplayName">Is this member's display configured ?</param>
        public record MassEditMetadataMember(string MemberName, PropertyInfo PropertyInfo, bool Required, bool ReadOnly, LocalizableString DisplayName);
    }
}
