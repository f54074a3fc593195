/*
 * Converts nodes in both directions between the serializable DTO classes and the in-memory POCO
 * classes, picking the overload by each node's runtime class. ToDto always builds a new DTO, and
 * TreeNodeDto's constructor recurses into children, so converting one node converts its subtree.
 * ToPoco returns a node that is already a POCO unchanged and builds new POCOs from DTOs through
 * the node builders. Null maps to null, and a node of an unlisted class throws
 * NotSupportedException. The sequence overloads convert lazily, one node per step of enumeration.
 */
using Lordetro.Em2s.Configuration.Services.ConfigurationTree;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;
using System;
using System.Collections.Generic;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree.Serialization
{
    public static class TreeNodeTranslator
    {
        public static ContainerTreeNodeDto ToDto(this IContainerTreeNode treeNode)
        {
            // Each case variable has the concrete class, so the call binds to a more specific
            // overload instead of this one.
            return treeNode switch
            {
                null => null,
                EntityContainerNode containerNode => containerNode.ToDto(),
                NodeContainerNode containerNode => containerNode.ToDto(),
                _ => throw new NotSupportedException()
            };
        }

        public static EntityContainerNodeDto ToDto(this IEntityContainerNode treeNode)
        {
            if (treeNode == null)
                return null;

            return new EntityContainerNodeDto(treeNode);
        }

        public static EntityNodeDto ToDto(this IEntityNode treeNode)
        {
            if (treeNode == null)
                return null;

            return new EntityNodeDto(treeNode);
        }
        public static NodeContainerNodeDto ToDto(this INodeContainerNode treeNode)
        {
            if (treeNode == null)
                return null;

            return new NodeContainerNodeDto(treeNode);
        }

        public static TreeNodeDto ToDto(this ITreeNode treeNode)
        {
            // Only POCO nodes are accepted here; passing a DTO throws NotSupportedException.
            return treeNode switch
            {
                null => null,
                ContainerTreeNode containerNode => containerNode.ToDto(),
                EntityNode entityNode => entityNode.ToDto(),
                _ => throw new NotSupportedException()
            };
        }

        public static ContainerTreeNode ToPoco(this IContainerTreeNode treeNode)
        {
            // POCO nodes come back as the same instance, not a copy; only DTOs are rebuilt.
            return treeNode switch
            {
                null => null,
                EntityContainerNode containerNode => containerNode,
                NodeContainerNode containerNode => containerNode,
                EntityContainerNodeDto containerNode => containerNode.ToPoco(),
                NodeContainerNodeDto containerNode => containerNode.ToPoco(),
                _ => throw new NotSupportedException()
            };
        }

        public static EntityContainerNode ToPoco(this IEntityContainerNode treeNode)
        {
            if (treeNode == null)
                return null;

            return new EntityContainerNodeBuilder(treeNode).Build();
        }

        public static EntityNode ToPoco(this IEntityNode treeNode)
        {
            if (treeNode == null)
                return null;

            return new EntityNodeBuilder(treeNode).Build();
        }

        public static NodeContainerNode ToPoco(this INodeContainerNode treeNode)
        {
            if (treeNode == null)
                return null;

            return new NodeContainerNodeBuilder(treeNode).Build();
        }

        public static TreeNode ToPoco(this ITreeNode treeNode)
        {
            // This is the step LoadJson uses to turn deserialized DTOs into POCO nodes.
            return treeNode switch
            {
                null => null,
                ContainerTreeNode containerNode => containerNode,
                EntityNode entityNode => entityNode,
                ContainerTreeNodeDto containerNode => containerNode.ToPoco(),
                EntityNodeDto entityNode => entityNode.ToPoco(),
                _ => throw new NotSupportedException()
            };
        }

        public static IEnumerable<TreeNodeDto> ToDto(this IEnumerable<ITreeNode> treeNodes)
        {
            // A null sequence gives an empty one rather than null, while null elements come out as
            // null entries.
            if (treeNodes == null)
                yield break;

            foreach (var treeNode in treeNodes)
                yield return treeNode.ToDto();
        }

        public static IEnumerable<TreeNode> ToPoco(this IEnumerable<ITreeNode> treeNodes)
        {
            // Like the ToDto sequence overload: a null sequence gives an empty one, and nothing is
            // converted until enumeration.
            if (treeNodes == null)
                yield break;

            foreach (var treeNode in treeNodes)
                yield return treeNode.ToPoco();
        }
    }
}
