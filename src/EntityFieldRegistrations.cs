/*
 * A field registration that answers only for objects implementing IEntityBase; any other object
 * reports no value without the getters being consulted.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services;

internal class EntityFieldRegistrations : EntityFieldRegistrationsBase
{
    internal EntityFieldRegistrations(string fieldId, LocalizableString displayName,
        IReadOnlyDictionary<Type, Func<object, string>>? valueGetterByType)
        : base(fieldId, displayName, valueGetterByType)
    {
    }

    public override bool TryGetValue(object entity, out string? fieldValue)
    {
        fieldValue = null;

        if (entity is not IEntityBase)
        {
            return false;
        }

        return base.TryGetValue(entity, out fieldValue);
    }
}
