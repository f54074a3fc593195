/*
 * Serializable form of a container that holds other nodes. It adds nothing to ContainerTreeNodeDto
 * except Type fixed to NodeContainer, which TreeNodeJsonConverter reads to choose this class.
 */
using NJsonSchema.Annotations;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;
using System.Runtime.Serialization;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree.Serialization
{
    [JsonSchema(Name = "NodeContainerNode")]
    [DataContract(Name = "NodeContainerNode")]
    public class NodeContainerNodeDto : ContainerTreeNodeDto, INodeContainerNode
    {
        public NodeContainerNodeDto()
        {
        }

        public NodeContainerNodeDto(INodeContainerNode treeNode) : base(treeNode)
        {
        }

        /// <inheritdoc />
        [DataMember]
        public override TreeNodeType Type => TreeNodeType.NodeContainer;
    }
}
