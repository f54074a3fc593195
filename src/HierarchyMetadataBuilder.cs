/*
 * Base for builders that declare which types sit as children in a hierarchy, either directly or
 * under a folder with a display name. Subclasses implement the two Type-based methods. The generic
 * overloads pass typeof of their type argument and return this rather than the subclass's return
 * value.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services
{
    public abstract class HierarchyMetadataBuilder<T> where T : class
    {
        /// <summary>
        /// Forwards unchanged to AddChildInHierarchy.
        /// </summary>
        [Obsolete("Use the correctly spelled method: AddChildInHierarchy")]
        public HierarchyMetadataBuilder<T> AddChildInHerarchy(Type t) => AddChildInHierarchy(t);
        public abstract HierarchyMetadataBuilder<T> AddChildInHierarchy(Type t);
        public HierarchyMetadataBuilder<T> AddChildInHierarchy<TChildType>()
        {
            AddChildInHierarchy(typeof(TChildType));
            return this;
        }

        public abstract HierarchyMetadataBuilder<T> AddChildInHierarchyAsFolder(Type t, LocalizableString folderDisplayName);

        public HierarchyMetadataBuilder<T> AddChildInHierarchyAsFolder<TChildType>(LocalizableString folderDisplayName)
        {
            AddChildInHierarchyAsFolder(typeof(TChildType), folderDisplayName);
            return this;
        }
    }
}
