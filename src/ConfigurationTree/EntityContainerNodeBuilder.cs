/*
 * Fluent builder for entity container nodes. When given a source node, it copies the entity type
 * names and the hierarchical mode on top of the fields the container and base builders already
 * copy. The entity type methods forward to the node's add methods, where duplicates are dropped.
 */
using FendaVia.Em2s;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree;

public class EntityContainerNodeBuilder : ContainerTreeNodeBuilder<EntityContainerNode>
{
    public EntityContainerNodeBuilder(IEntityContainerNode? entityNode = default)
        : base(entityNode)
    {
        // Runs after the base constructors. The new node starts with no entity types, so the
        // copied names keep the source order.
        if (entityNode is { })
        {
            WithEntityTypes(entityNode.EntityTypes ?? Array.Empty<string>());
            WithHierarchicalMode(entityNode.HierarchicalMode);
        }
    }

    public EntityContainerNodeBuilder WithEntityType(Type entityType)
    {
        ValidationHelper.IsNotNull(entityType, nameof(entityType));
        Node.AddEntityType(entityType);
        return this;
    }

    public EntityContainerNodeBuilder WithEntityTypes(IEnumerable<Type> entityTypes)
    {
        ValidationHelper.IsNotNull(entityTypes, nameof(entityTypes));
        Node.AddEntityTypes(entityTypes);
        return this;
    }

    public EntityContainerNodeBuilder WithEntityTypes(IEnumerable<string> entityTypes)
    {
        ValidationHelper.IsNotNull(entityTypes, nameof(entityTypes));
        Node.AddEntityTypes(entityTypes);
        return this;
    }

    /// <summary>
    /// Overwrites rather than merges, so the last call wins.
    /// </summary>
    public EntityContainerNodeBuilder WithHierarchicalMode(bool hierarchicalMode)
    {
        Node.HierarchicalMode = hierarchicalMode;
        return this;
    }
}
