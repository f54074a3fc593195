/*
 * Base for every node in the configuration tree. It holds identity, display and permission fields,
 * plus three ordered lists: required roles, command identifiers and children. Callers read these
 * lists through read-only wrappers and change them only through the add methods here. Each add
 * method skips items already present, so the lists act like insertion-ordered sets. Builders set
 * the internal properties and call these methods, while AddChild and SetChildren are public so
 * children can also be rearranged after building.
 */
using FendaVia.Em2s;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;
using System.Collections.ObjectModel;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree;

public abstract class TreeNode : ITreeNode
{
    private readonly List<string> accessRequiredRoles;
    private readonly List<string> commandIdentifiers;

    private readonly List<ITreeNode> children;


    protected TreeNode()
    {
        // Each new node gets a fresh random id; builders copying a node replace it with the source
        // id.
        Id = Guid.NewGuid();

        accessRequiredRoles = new List<string>();
        // The wrappers are views over the private lists, not copies, so later additions show
        // through them.
        AccessRequiredRoles = new ReadOnlyCollection<string>(accessRequiredRoles);
        commandIdentifiers = new List<string>();
        CommandIdentifiers = new ReadOnlyCollection<string>(commandIdentifiers);
        children = new List<ITreeNode>();
        Children = new ReadOnlyCollection<ITreeNode>(children);
        // Deletable by default. Dragging, entity creation and entity deletion also default to
        // allowed through the property initialisers below.
        CanBeDeleted = true;
    }

    public bool IsDraggable { get; internal set; } = true;
    public IReadOnlyList<string> AccessRequiredRoles { get; }
    public IReadOnlyList<string> CommandIdentifiers { get; }

    public IReadOnlyList<ITreeNode> Children { get; }
    public string? Description { get; internal set; }

    public LocalizableString? DisplayName { get; internal set; }

    public bool LoadOnDemandChildren { get; internal set; }

    public string? IconCssClass { get; internal set; }

    public Guid Id { get; internal set; }

    public string Name { get; internal set; } = default!;
    public bool CanBeDeleted { get; set; }
    public bool IsEntityCreationAllowed { get; internal set; } = true;
    public bool IsEntityDeletionAllowed { get; internal set; } = true;

    /// <summary>
    /// Full name is used to uniquely identify node in the tree by concatenating path to the root
    /// </summary>
    public string FullName { get; internal set; } = default!;

    public bool ShowInAdvancedSection { get; internal set; }
    public string Mnemonic { get; internal set; } = default!;

    public abstract TreeNodeType Type { get; }


    internal void AddAccessRequiredRole(string role)
    {
        ValidationHelper.IsNotNull(role, nameof(role));
        if (accessRequiredRoles.Contains(role))
        {
            return;
        }

        accessRequiredRoles.Add(role);
    }

    internal void AddAccessRequiredRoles(IEnumerable<string> roles)
    {
        ValidationHelper.IsNotNull(roles, nameof(roles));
        foreach (var role in roles)
        {
            AddAccessRequiredRole(role);
        }
    }

    internal void AddCommandIdentifier(string commandId)
    {
        ValidationHelper.IsNotNull(commandId, nameof(commandId));
        if (commandIdentifiers.Contains(commandId))
        {
            return;
        }

        commandIdentifiers.Add(commandId);
    }

    public void AddCommandIdentifiers(IEnumerable<string> commandIds)
    {
        ValidationHelper.IsNotNull(commandIds, nameof(commandIds));
        foreach (string commandId in commandIds)
        {
            AddCommandIdentifier(commandId);
        }
    }

    /// <summary>
    /// Membership uses the list's equality check, so adding a child already present does nothing,
    /// even with an index.
    /// </summary>
    public void AddChild(ITreeNode child, int? insertIndex = default)
    {
        ValidationHelper.IsNotNull(child, nameof(child));
        if (children.Contains(child))
        {
            return;
        }

        // For int? the default is null, so only a missing index appends. An explicit 0 still
        // inserts at the front.
        if (insertIndex != default)
        {
            // Out-of-range indices are clamped rather than rejected. With 3 children, index 10
            // inserts at position 3 (the end) and -1 at position 0.
            children.Insert(insertIndex.Value.KeepInBounds(0, children.Count), child);
        }
        else
        {
            children.Add(child);
        }
    }

    /// <summary>
    /// Each child goes through AddChild with no index, so the children are appended in input order.
    /// </summary>
    internal void AddChildren(IEnumerable<ITreeNode> children)
    {
        ValidationHelper.IsNotNull(children, nameof(children));
        foreach (var child in children)
        {
            AddChild(child);
        }
    }

    public void SetChildren(IEnumerable<TreeNode> children)
    {
        ValidationHelper.IsNotNull(children, nameof(children));
        // Clears before re-adding, so the result holds the given children in order, with any
        // duplicates in the input dropped.
        this.children.Clear();
        AddChildren(children);
    }
}
