/*
 * Serializable form of an entity container node: the container fields from ContainerTreeNodeDto
 * plus entity type names and the hierarchical flag, with Type fixed to EntityContainer. The
 * copying constructor turns a null type list into an empty array. The explicit interface property
 * wraps the array read-only and never yields null, even after deserialization left it unset.
 */
using NJsonSchema.Annotations;
using FendaVia.Em2s;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree.Serialization
{
    [JsonSchema(Name = "EntityContainerNode")]
    [DataContract(Name = "EntityContainerNode")]
    public class EntityContainerNodeDto : ContainerTreeNodeDto, IEntityContainerNode
    {
        /// <summary>
        /// Used by TreeNodeJsonConverter to create an empty instance for deserialization.
        /// </summary>
        public EntityContainerNodeDto()
        {
        }

        public EntityContainerNodeDto(IEntityContainerNode treeNode) : base(treeNode)
        {
            ValidationHelper.IsNotNull(treeNode);

            EntityTypes = treeNode.EntityTypes?.ToArray() ?? Array.Empty<string>();
            HierarchicalMode = treeNode.HierarchicalMode;
        }

        [DataMember]
        public string[] EntityTypes { get; set; }

        [DataMember]
        public bool HierarchicalMode { get; set; }

        /// <inheritdoc />
        [DataMember]
        public override TreeNodeType Type => TreeNodeType.EntityContainer;

        IReadOnlyList<string> IEntityContainerNode.EntityTypes => new ReadOnlyCollection<string>(EntityTypes ?? Array.Empty<string>());
    }
}
