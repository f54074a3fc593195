namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction
{
    /// <summary>
    /// A container whose children are other tree nodes rather than entities.
    /// </summary>
    public interface INodeContainerNode : IContainerTreeNode
    {
    }
}
