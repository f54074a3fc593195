/*
 * Builder for node container nodes; all copying and fluent methods come from the container and
 * base builders.
 */
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree;

public class NodeContainerNodeBuilder : ContainerTreeNodeBuilder<NodeContainerNode>
{
    public NodeContainerNodeBuilder(INodeContainerNode? entityNode = default)
        : base(entityNode)
    {
    }
}
