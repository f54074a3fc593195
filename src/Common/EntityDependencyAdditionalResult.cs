namespace Lordetro.Em2s.Configuration.Common
{
    /// <summary>
    /// One extra dependency of an entity, as an IEntityDependenciesProvider returns it.
    /// </summary>
    public class EntityDependencyAdditionalResult
    {
    }
}
