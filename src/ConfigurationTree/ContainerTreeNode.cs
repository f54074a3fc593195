/*
 * Adds to the tree node base an ordered list of child command identifiers. Callers read the list
 * through a read-only wrapper and can only grow it through the internal add methods, which skip
 * duplicates. The private list is wrapped once in the constructor, so every later addition shows
 * through the public view.
 */
using System.Collections.ObjectModel;
using FendaVia.Em2s;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree;

public abstract class ContainerTreeNode : TreeNode, IContainerTreeNode
{
    private readonly List<string> childrenCommandIdentifiers;


    protected ContainerTreeNode()
    {
        childrenCommandIdentifiers = new List<string>();
        ChildrenCommandIdentifiers = new ReadOnlyCollection<string>(childrenCommandIdentifiers);
    }

    public IReadOnlyList<string> ChildrenCommandIdentifiers { get; }

    internal void AddChildrenCommandIdentifier(string commandId)
    {
        ValidationHelper.IsNotNull(commandId, nameof(commandId));
        // The duplicate check uses List.Contains with default string equality, which is ordinal
        // and case-sensitive, so "Edit" and "edit" are both kept.
        if (childrenCommandIdentifiers.Contains(commandId))
        {
            return;
        }

        childrenCommandIdentifiers.Add(commandId);
    }

    internal void AddChildrenCommandIdentifiers(IEnumerable<string> commandIds)
    {
        ValidationHelper.IsNotNull(commandIds, nameof(commandIds));
        foreach (var commandId in commandIds)
        {
            AddChildrenCommandIdentifier(commandId);
        }
    }
}
