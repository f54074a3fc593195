using FendaVia.Em2s;
using System.Collections.Generic;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction
{
    /// <summary>
    /// A tree with container roots. Interface dedicated for serialization. 
    /// </summary>
    public interface IContainerTreeNode : ITreeNode
    {
        /// <summary>
        /// Command identifiers offered for the children of this container, separate from the node's
        /// own CommandIdentifiers.
        /// </summary>
        IReadOnlyList<string> ChildrenCommandIdentifiers { get; }
    }
}
