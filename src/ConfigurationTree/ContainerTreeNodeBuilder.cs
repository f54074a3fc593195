/*
 * Extends the generic node builder for container nodes, so a copy made from an existing container
 * also carries its child command identifiers. Fluent methods append more identifiers to the node
 * under construction, and each one returns the same builder so calls can be chained.
 */
using FendaVia.Em2s;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;


namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree;

public class ContainerTreeNodeBuilder<T> : TreeNodeBuilder<T> where T : ContainerTreeNode, new()
{
    protected internal ContainerTreeNodeBuilder(IContainerTreeNode? entityNode = default)
        : base(entityNode)
    {
        if (entityNode != null)
        {
            // A null identifier list on the source is read as empty. By this point the base
            // constructor has already copied the common node fields.
            WithChildrenCommandIdentifiers(entityNode.ChildrenCommandIdentifiers ?? Array.Empty<string>());
        }
    }

    public ContainerTreeNodeBuilder<T> WithChildrenCommandIdentifier(string commandId)
    {
        ValidationHelper.IsNotNull(commandId, nameof(commandId));
        Node.AddChildrenCommandIdentifier(commandId);
        return this;
    }

    public ContainerTreeNodeBuilder<T> WithChildrenCommandIdentifiers(IEnumerable<string> commandIds)
    {
        ValidationHelper.IsNotNull(commandIds, nameof(commandIds));
        Node.AddChildrenCommandIdentifiers(commandIds);
        return this;
    }
}
