/*
 * Describes a node for one entity: an optional owner id and its type name.
 */
using System;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction
{
    public interface IEntityNode : ITreeNode
    {
        Guid? OwnerId { get; }
        string TypeName { get; }
    }
}
