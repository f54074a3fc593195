using FendaVia.Em2s;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;
using System;
using System.Collections.Generic;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree
{
    /// <summary>
    /// Holds the configuration tree together with its hierarchy, icon and allowed-children
    /// metadata.
    /// </summary>
    public interface IConfigurationTreeService
    {
        /// <summary>Adds a node.</summary>
        void AddNode(ContainerTreeNode node, Guid? parentNodeId = null, int? insertIndex = null);

        IReadOnlyList<TreeNode> GetEntityNodes(EntityNodeQuery query);
        IReadOnlyList<TreeNode> FindEntityNodes(FindEntityQuery query);

        /// <summary>
        /// The user roles are passed so the result can be filtered against each node's
        /// AccessRequiredRoles.
        /// </summary>
        IReadOnlyList<TreeNode> GetRootNodes(params string[] userRoles);

        /// <summary>Loads a configuration tree from a json string.</summary>
        void LoadJson(string json);
        
        /// <summary>
        /// predicat is applied to nodes of type T. The userRoles argument restricts the search in
        /// the same way as GetRootNodes.
        /// </summary>
        IEnumerable<T> SearchNode<T>(Func<T, bool> predicat, params string[] userRoles);

        List<ClientFormHierarchyRules> ExportHierarchyRules();

        void RegisterIconCssClass(Type entityType, string cssClass);
        string GetIconCssClass(Type entityType);
        string GetIconCssClass(IEntityBase entity);
        HierarchyMetadataBuilder<T> HierarchyForType<T>() where T : class;


        IReadOnlyCollection<Type> GetAllowedChildrenTypes(Type parentType);
    }

    /// <summary>
    /// These values are written to JSON as integers and read back in TreeNodeJsonConverter.
    /// Reordering or inserting members changes the meaning of stored data.
    /// </summary>
    public enum TreeNodeType
    {
        NodeContainer,
        EntityContainer,
        Entity
    }
}
