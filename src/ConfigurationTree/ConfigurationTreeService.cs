/*
 * Keeps one in-memory configuration tree and answers queries on it. Container nodes are added
 * under a hidden root or under a parent found by id, and roots can also be loaded from JSON.
 * Entity nodes can be listed by owner and type or searched by keyword, and role-filtered copies of
 * the roots can be returned. The service also stores per-type hierarchy rules, filled through
 * HierarchyForType builders and read by GetEntityNodes to group children into folders, and an icon
 * CSS class per entity type. Every node lookup walks the whole tree from the root.
 */
using FendaVia.Em2s;
using FendaVia.Em2s.Metadata;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Serialization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree
{
    public interface IConfigurationTreeService
    {
        /// <summary>Adds a node.</summary>
        void AddNode(ContainerTreeNode node, Guid? parentNodeId = null, int? insertIndex = null);

        IReadOnlyList<TreeNode> GetEntityNodes(EntityNodeQuery query);
        IReadOnlyList<TreeNode> FindEntityNodes(FindEntityQuery query);

        IReadOnlyList<TreeNode> GetRootNodes(params string[] userRoles);

        /// <summary>Loads a configuration tree from a json string.</summary>
        void LoadJson(string json);
        
        IEnumerable<T> SearchNode<T>(Func<T, bool> predicat, params string[] userRoles);

        List<ClientFormHierarchyRules> ExportHierarchyRules();

        void RegisterIconCssClass(Type entityType, string cssClass);
        string GetIconCssClass(Type entityType);
        string GetIconCssClass(IEntityBase entity);
        HierarchyMetadataBuilder<T> HierarchyForType<T>() where T : class;


        IReadOnlyCollection<Type> GetAllowedChildrenTypes(Type parentType);
    }

    /// <summary>
    /// TreeNodeJsonConverter reads a node's type as an integer, so this member order fixes the
    /// numbers in JSON: NodeContainer 0, EntityContainer 1, Entity 2. Reordering changes how stored
    /// trees load.
    /// </summary>
    public enum TreeNodeType
    {
        NodeContainer,
        EntityContainer,
        Entity
    }

    /// <summary>
    /// Holds one configuration tree, the hierarchy rules declared per type and the icon of each
    /// entity type. The roots are kept as the children of a hidden container.
    /// </summary>
    public class ConfigurationTreeService : IConfigurationTreeService, IEntitiesIconCssClassContainer
    {
        /// <summary>
        /// Hidden container whose children are the real roots; AddNode without a parent appends
        /// here, and AllNodes and GetRootNodes start from its children, so it is never returned
        /// itself.
        /// </summary>
        private readonly NodeContainerNode root = new NodeContainerNode();
        /// <summary>
        /// Allowed child types per parent type, each with its folder display name, or null when it
        /// is not shown in a folder.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<Type, LocalizableString>> hierarchy = new Dictionary<Type, Dictionary<Type, LocalizableString>>();
        /// <summary>
        /// Keyed by exact Type; GetIconCssClass does no base-type lookup, so a subclass needs its
        /// own registration.
        /// </summary>
        private readonly Dictionary<Type, string> iconCssClasses = new Dictionary<Type, string>();

        /// <summary>
        /// Only container nodes can be attached. The parent is found by walking the whole tree, and
        /// the first node with a matching Id wins. insertIndex is passed to AddChild unchanged.
        /// </summary>
        public void AddNode(ContainerTreeNode node, Guid? parentNodeId = null, int? insertIndex = null)
        {
            ValidationHelper.IsNotNull(node, nameof(node));
            // No parent id makes the node a new root; an id matching no node throws
            // InvalidOperationException, so a parent must be added before its children.
            TreeNode parent = parentNodeId == null
                ? root
                : AllNodes().OfType<TreeNode>().FirstOrDefault(n => n.Id == parentNodeId)
                    ?? throw new InvalidOperationException(ConfigurationResources.ParentNodeNotFound);

            parent.AddChild(node, insertIndex);
        }

        /// <summary>
        /// With a ParentId, the children of the folder types that the parent's type declared come
        /// back inside one NodeContainerNode per folder, before the other children.
        /// </summary>
        public IReadOnlyList<TreeNode> GetEntityNodes(EntityNodeQuery query)
        {
            ValidationHelper.IsNotNull(query, nameof(query));
            // All entity nodes are listed once; this unfiltered list is reused below to find the
            // parent's type even when EntityTypes excludes that type.
            List<EntityNode> entityNodes = AllNodes().OfType<EntityNode>().ToList();
            // A null EntityTypes or ParentId disables that filter; without a ParentId the flat
            // filtered list is returned with no folders.
            List<EntityNode> nodes = entityNodes
                .Where(n => query.EntityTypes == null || query.EntityTypes.Contains(n.TypeName))
                .Where(n => query.ParentId == null || n.OwnerId == query.ParentId)
                .ToList();
            if (query.ParentId == null)
            {
                return nodes;
            }

            // If ParentId matches no entity node, parentTypeName stays null and no folders are
            // built, so the children come back flat.
            string parentTypeName = entityNodes.FirstOrDefault(n => n.Id == query.ParentId)?.TypeName;
            // Child types with a null folder name are not grouped. Example: a parent type
            // declaring Meter with folder "Meters" and Sensor with null yields one "Meters" folder
            // holding the Meter children, then the Sensor children. Folder order follows the
            // dictionary's enumeration.
            var folders = hierarchy.Where(h => parentTypeName != null && MetadataHelper.GetDataContractFullName(h.Key) == parentTypeName)
                .SelectMany(h => h.Value)
                .Where(child => child.Value != null)
                .Select(child => (typeName: MetadataHelper.GetDataContractFullName(child.Key), displayName: child.Value))
                .ToList();
            var result = new List<TreeNode>();
            // A folder is built for each declared folder type even when no child of that type
            // passed the filters, so empty folders can appear.
            foreach (var folder in folders)
            {
                result.Add(NodeContainerNode.Create()
                    .WithName(folder.displayName)
                    .WithDisplayName(folder.displayName)
                    .WithChildren(nodes.Where(n => n.TypeName == folder.typeName))
                    .Build());
            }

            // Children whose type has no folder follow the folders and keep their original order.
            result.AddRange(nodes.Where(n => !folders.Any(f => f.typeName == n.TypeName)));
            return result;
        }

        public IReadOnlyList<TreeNode> FindEntityNodes(FindEntityQuery query)
        {
            ValidationHelper.IsNotNull(query, nameof(query));
            // Without attribute names, only Name is searched.
            string[] attributes = query.Attributes?.Length > 0 ? query.Attributes : new[] { nameof(TreeNode.Name) };
            // Names match public EntityNode properties ignoring case, and unknown names are
            // dropped. If none remain, no node can match and the result is empty.
            var properties = attributes
                .Select(a => typeof(EntityNode).GetProperty(a, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase))
                .Where(p => p != null)
                .ToList();
            // A null Keywords becomes the empty string, which every non-null value contains, so
            // all nodes of the requested types whose searched property is set are returned.
            // Matching ignores case, and a null Types allows all types.
            return AllNodes().OfType<EntityNode>()
                .Where(n => query.Types == null || query.Types.Contains(n.TypeName))
                .Where(n => properties.Any(p => p.GetValue(n)?.ToString()?.Contains(query.Keywords ?? string.Empty, StringComparison.OrdinalIgnoreCase) == true))
                .ToList<TreeNode>();
        }

        public IReadOnlyList<TreeNode> GetRootNodes(params string[] userRoles)
        {
            // Null roles count as no roles, so only nodes requiring none are returned.
            return FilterByRoles(root.Children, userRoles ?? Array.Empty<string>());
        }

        public void LoadJson(string json)
        {
            ValidationHelper.IsNotNullOrWhiteSpace(json, nameof(json));
            // The JSON must be an array; each item becomes a DTO through TreeNodeJsonConverter and
            // then a POCO.
            foreach (TreeNode node in JsonConvert.DeserializeObject<ITreeNode[]>(json).ToPoco())
            {
                // Each top-level item becomes a new root appended to any existing ones, so loading
                // twice duplicates roots; a top-level entity node fails this cast with
                // InvalidCastException.
                AddNode((ContainerTreeNode)node);
            }
        }

        public IEnumerable<T> SearchNode<T>(Func<T, bool> predicat, params string[] userRoles)
        {
            ValidationHelper.IsNotNull(predicat, nameof(predicat));
            // The search runs on the role-filtered copies, so nodes under a hidden parent never
            // match, and the results are copies rather than the stored nodes.
            return GetRootNodes(userRoles).RecursiveSelect(n => n.Children.OfType<TreeNode>()).OfType<T>().Where(predicat).ToList();
        }

        public List<ClientFormHierarchyRules> ExportHierarchyRules()
        {
            // One rule per parent type, listing its allowed child types by data contract name;
            // folder names are not exported.
            return hierarchy.Select(h => new ClientFormHierarchyRules(
                    h.Value.Keys.Select(MetadataHelper.GetDataContractFullName).ToList(),
                    MetadataHelper.GetDataContractFullName(h.Key)))
                .ToList();
        }

        public void RegisterIconCssClass(Type entityType, string cssClass)
        {
            ValidationHelper.IsNotNull(entityType, nameof(entityType));
            // Registering a type again replaces its class.
            iconCssClasses[entityType] = cssClass;
        }

        public string GetIconCssClass(Type entityType)
        {
            ValidationHelper.IsNotNull(entityType, nameof(entityType));
            // Returns null for a type never registered.
            return iconCssClasses.GetValueOrDefault(entityType);
        }

        public string GetIconCssClass(IEntityBase entity)
        {
            ValidationHelper.IsNotNull(entity, nameof(entity));
            return GetIconCssClass(entity.GetType());
        }

        public HierarchyMetadataBuilder<T> HierarchyForType<T>() where T : class
        {
            // The first call for a type stores an empty child map, so that type then appears in
            // ExportHierarchyRules even if nothing is added.
            if (!hierarchy.TryGetValue(typeof(T), out var allowedChildren))
            {
                allowedChildren = new Dictionary<Type, LocalizableString>();
                hierarchy.Add(typeof(T), allowedChildren);
            }

            // The builder gets the stored dictionary itself, so its additions change the service's
            // rules directly.
            return new TypeHierarchyMetadataBuilder<T>(allowedChildren);
        }

        public IReadOnlyCollection<Type> GetAllowedChildrenTypes(Type parentType)
        {
            ValidationHelper.IsNotNull(parentType, nameof(parentType));
            // Returns a new list, which is empty for a type never configured.
            return hierarchy.TryGetValue(parentType, out var allowedChildren) ? allowedChildren.Keys.ToList() : new List<Type>();
        }

        private IEnumerable<ITreeNode> AllNodes()
        {
            // Walks every node below the hidden root, without the root itself.
            return root.Children.RecursiveSelect(n => n.Children);
        }

        /// <summary>
        /// Copies the nodes that the roles may see, each with only its visible children; the stored
        /// nodes stay as they are.
        /// </summary>
        private static List<TreeNode> FilterByRoles(IEnumerable<ITreeNode> nodes, string[] userRoles)
        {
            var visibleNodes = new List<TreeNode>();
            // A node is kept if it requires no role or shares at least one exact role string with
            // the user. A rejected node drops its whole subtree, whatever roles its descendants
            // require.
            foreach (ITreeNode node in nodes.Where(n => n.AccessRequiredRoles.Count == 0 || n.AccessRequiredRoles.Intersect(userRoles).Any()))
            {
                // Any other node class throws NotSupportedException.
                TreeNode copy = node switch
                {
                    EntityContainerNode entityContainerNode => entityContainerNode.Clone().Build(),
                    NodeContainerNode nodeContainerNode => nodeContainerNode.Clone().Build(),
                    EntityNode entityNode => entityNode.Clone().Build(),
                    _ => throw new NotSupportedException()
                };
                // Children are replaced with their filtered copies, one recursion per level.
                copy.SetChildren(FilterByRoles(node.Children, userRoles));
                visibleNodes.Add(copy);
            }

            return visibleNodes;
        }
    }
}
