/*
 * Looks up a field value for an entity through a paired external object. TryGetValue finds the
 * first stored external object that the comparator pairs with the entity. It then runs the base
 * type-based getter lookup on that external object rather than on the entity itself.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services;

internal class SourceSystemEntityFieldRegistrations : EntityFieldRegistrationsBase
{
    private readonly IReadOnlyList<object> sourceSystemEntities;
    private readonly Func<object, object, bool> entityComparator;

    internal SourceSystemEntityFieldRegistrations(string fieldId, LocalizableString displayName,
        IReadOnlyDictionary<Type, Func<object, string>>? valueGetterByType, IReadOnlyList<object> sourceSystemEntities,
        Func<object, object, bool> entityComparator)
        : base(fieldId, displayName, valueGetterByType)
    {
        this.sourceSystemEntities = sourceSystemEntities;
        this.entityComparator = entityComparator;
    }

    public override bool TryGetValue(object entity, out string? fieldValue)
    {
        fieldValue = null;
        // Linear search in list order: with several matches only the first is used, and no match
        // means no value.
        var sourceSystemEntity = sourceSystemEntities.FirstOrDefault(item => entityComparator(entity, item));

        if (sourceSystemEntity is null)
        {
            return false;
        }

        return base.TryGetValue(sourceSystemEntity, out fieldValue);
    }
}
