/*
 * Entity tree node with an optional owner id and a type name, made and copied through
 * EntityNodeBuilder via Create and Clone.
 */
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree;

public class EntityNode : TreeNode, IEntityNode
{
    public Guid? OwnerId { get; internal set; }

    public override TreeNodeType Type => TreeNodeType.Entity;

    public string TypeName { get; internal set; } = default!;

    public static EntityNodeBuilder Create()
    {
        return new EntityNodeBuilder();
    }

    public EntityNodeBuilder Clone()
    {
        return new EntityNodeBuilder(this);
    }
}
