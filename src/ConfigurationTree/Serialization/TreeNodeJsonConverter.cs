/*
 * Lets Newtonsoft deserialize ITreeNode values, which cannot be built directly. Create reads the
 * parsed object's integer "type" field and returns an empty DTO of the matching class: Entity,
 * EntityContainer or NodeContainer. Any other number throws NotSupportedException.
 */
using Newtonsoft.Json.Linq;
using FendaVia.Em2s;
using Lordetro.Em2s.Configuration.Common;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;
using System;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree.Serialization
{
    public class TreeNodeJsonConverter : JsonGenericConverter<ITreeNode>
    {
        /// <inheritdoc />
        protected override ITreeNode Create(Type objectType, JObject jObject)
        {
            ValidationHelper.IsNotNull(objectType, nameof(objectType));
            ValidationHelper.IsNotNull(jObject, nameof(jObject));

            // The field name is lowercase "type", and its integer must follow TreeNodeType's
            // member order.
            var treeNodeType = (TreeNodeType)jObject["type"].Value<int>();
            switch (treeNodeType)
            {
                case TreeNodeType.Entity:
                    return new EntityNodeDto();

                case TreeNodeType.EntityContainer:
                    return new EntityContainerNodeDto();

                case TreeNodeType.NodeContainer:
                    return new NodeContainerNodeDto();

                default:
                    // The message names the requested objectType, not the unknown type number.
                    throw new NotSupportedException($"Type not supported : \"{objectType.Name}\"");
            }
        }
    }
}
