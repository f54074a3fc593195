using FendaVia.Em2s;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lordetro.Em2s.Configuration.Services
{
    /// <summary>
    /// Enables a partner application to register special dependency providers for entities that have configuration relations that are not
    /// declared by <see cref="IEntityDependsOn{T}"/>. This supplementary dependency information is used when an entity is removed from an
    /// <see cref="EntityDependentEntityList{TEntity}"/>.
    /// </summary>
    public interface IEntityDependenciesProvider
    {
        /// <summary>
        /// Returns extra dependency results for the entity. The cancellation token is optional.
        /// </summary>
        Task<IReadOnlyCollection<Common.EntityDependencyAdditionalResult>> GetDependenciesAsync(EntityBase entity, CancellationToken cancellationToken = default);
    }
}
