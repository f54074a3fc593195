/*
 * Describes a container node listing entity type names, with a hierarchical-mode flag.
 */
using System.Collections.Generic;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction
{
    public interface IEntityContainerNode :
        IContainerTreeNode
    {
        IReadOnlyList<string> EntityTypes { get; }
        bool HierarchicalMode { get; }
    }
}
