using System.Linq.Expressions;
using Lordetro.Em2s.Configuration.Common;
using FendaVia.Em2s;
using FendaVia.Em2s.Metadata;

namespace Lordetro.Em2s.Configuration.Services
{
    /// <summary>Provides metadata about a mass edit column converter.</summary>
    /// <typeparam name="T">Type of the entity.</typeparam>
    public class MassEditColumnConverterMetadata<T> : MassEditColumnConverterMetadata where T : class
    {
        /// <summary>Constructor</summary>
        public MassEditColumnConverterMetadata(TypeMetadataBase objectType)
            : base(objectType)
        { }

        /// <summary>Adds a member to be exposed in the mass edit configuration.</summary>
        /// <typeparam name="TProperty">Type of the entity member.</typeparam>
        /// <param name="expression">Path to the member to expose.</param>
        /// <param name="required">Indicates if the column is required.</param>
        ///  <param name="displayName">Indicates a custom display name for the column.</param>
        /// <param name="readOnly">Indicates whether the column is modifiable</param>
        /// <returns>Self for easy method chaining.</returns>
        public MassEditColumnConverterMetadata<T> Add<TProperty>(Expression<Func<T, TProperty>> expression, bool? required = false, LocalizableString displayName = null, bool? readOnly = false)
        {
            // Only the null check happens here; a body that is not a plain property access is not
            // rejected at this point and reaches the shared member logic.
            expression.IsNotNull(nameof(expression));
            // Argument order differs from this method's signature: the base takes readOnly before
            // displayName, so the named positions are swapped here on purpose.
            AddMember(expression, required, readOnly, displayName);
            return this;
        }
    }
}
