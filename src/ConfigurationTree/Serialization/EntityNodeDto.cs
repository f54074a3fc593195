/*
 * Serializable form of an entity node: the common fields from TreeNodeDto plus the owner id and
 * entity type name, with Type fixed to Entity so TreeNodeJsonConverter can rebuild it. The copying
 * constructor copies both values as they are, so a null OwnerId stays null. TreeNodeTranslator
 * creates it from an IEntityNode and turns it back through EntityNodeBuilder.
 */
using NJsonSchema.Annotations;
using FendaVia.Em2s;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;
using System;
using System.Runtime.Serialization;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree.Serialization
{
    [JsonSchema(Name = "EntityNode")]
    [DataContract(Name = "EntityNode")]
    public class EntityNodeDto :
        TreeNodeDto,
        IEntityNode
    {
        public EntityNodeDto()
        {
        }

        public EntityNodeDto(IEntityNode treeNode) : base(treeNode)
        {
            ValidationHelper.IsNotNull(treeNode);

            OwnerId = treeNode.OwnerId;
            TypeName = treeNode.TypeName;
        }

        /// <inheritdoc />
        [DataMember]
        public Guid? OwnerId { get; set; }

        /// <inheritdoc />
        [DataMember]
        public override TreeNodeType Type => TreeNodeType.Entity;

        /// <inheritdoc />
        [DataMember]
        public string TypeName { get; set; }
    }
}
