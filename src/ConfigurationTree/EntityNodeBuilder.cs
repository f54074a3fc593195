/*
 * Fluent builder for entity nodes. It copies the owner id and type name from a source node and
 * lets callers attach embedded entity nodes as children of the node being built.
 */
using FendaVia.Em2s;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree;

public class EntityNodeBuilder : TreeNodeBuilder<EntityNode>
{
    public EntityNodeBuilder(IEntityNode? entityNode = null) : base(entityNode)
    {
        if (entityNode != null)
        {
            WithOwnerId(entityNode.OwnerId);
            // The source type name goes through the same null-or-whitespace check that
            // WithTypeName applies to any caller.
            WithTypeName(entityNode.TypeName);
        }
    }

    public EntityNodeBuilder WithEmbeddedEntitiesNodes(IEnumerable<EntityNode> embeddedEntityNodes)
    {
        ValidationHelper.IsNotNull(embeddedEntityNodes, nameof(embeddedEntityNodes));
        // Nodes already in the children list are skipped by TreeNode.AddChild, and the rest are
        // appended in the order given.
        Node.AddChildren(embeddedEntityNodes);
        return this;
    }

    public EntityNodeBuilder WithEmbeddedEntityNode(EntityNode embeddedEntityNode)
    {
        ValidationHelper.IsNotNull(embeddedEntityNode, nameof(embeddedEntityNode));
        Node.AddChild(embeddedEntityNode);
        return this;
    }

    public EntityNodeBuilder WithOwnerId(Guid? ownerId)
    {
        Node.OwnerId = ownerId;
        return this;
    }

    public EntityNodeBuilder WithTypeName(string typeName)
    {
        ValidationHelper.IsNotNullOrWhiteSpace(typeName, nameof(typeName));
        Node.TypeName = typeName;
        return this;
    }
}
