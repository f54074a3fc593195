/*
 * Container node with no state beyond its base, marked by the NodeContainer type and created or
 * copied through NodeContainerNodeBuilder.
 */
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree;

public class NodeContainerNode : ContainerTreeNode, INodeContainerNode
{
    public override TreeNodeType Type => TreeNodeType.NodeContainer;

    public static NodeContainerNodeBuilder Create()
    {
        return new NodeContainerNodeBuilder();
    }

    public NodeContainerNodeBuilder Clone()
    {
        return new NodeContainerNodeBuilder(this);
    }
}
