/*
 * Maps entity types to icon CSS classes; ConfigurationTreeService implements it and looks up an
 * entity by its exact runtime type.
 */
using FendaVia.Em2s;
using System;

namespace Lordetro.Em2s.Configuration.Services
{
    /// <summary>
    /// Registers specific icon for entities. 
    /// </summary>
    public interface IEntitiesIconCssClassContainer
    {
        void RegisterIconCssClass(Type type, string cssClass);
        string GetIconCssClass(IEntityBase entity);
        string GetIconCssClass(Type entityType);
    }
}
