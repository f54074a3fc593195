/*
 * Generic fluent builder that creates one node of type T up front and lets callers fill it through
 * chained With methods until Build hands it out. Given a source node, the constructor copies every
 * base field, including its children and its id. The result is therefore a copy under the same id,
 * not a new identity. Derived builders copy their own extra fields after this constructor returns.
 */
using FendaVia.Em2s;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Serialization;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree;

public class TreeNodeBuilder<T> where T : TreeNode, new()
{
    protected internal TreeNodeBuilder(ITreeNode? entityNode = null)
    {
        // The node exists from construction onwards, and every With call changes it in place.
        Node = new T();
        if (entityNode is not null)
        {
            // Source children pass through TreeNodeTranslator.ToPoco before being added, and they
            // are added before any other field is copied.
            WithChildren(TreeNodeTranslator.ToPoco(entityNode.Children));
            WithLoadOnDemandChildren(entityNode.LoadOnDemandChildren);
            // Null role and command lists on the source are read as empty, so they pass the null
            // checks in the With methods.
            WithAccessRequiredRoles(entityNode.AccessRequiredRoles ?? Array.Empty<string>());
            WithCanBeDeleted(entityNode.CanBeDeleted);
            WithCommandIdentifiers(entityNode.CommandIdentifiers ?? Array.Empty<string>());
            WithDescription(entityNode.Description);
            WithDisplayName(entityNode.DisplayName);
            WithFullName(entityNode.FullName);
            WithIconCssClass(entityNode.IconCssClass);
            // Replaces the random id the node got in its constructor, so the copy shares the
            // source id after the check in WithId.
            WithId(entityNode.Id);
            WithIsDraggable(entityNode.IsDraggable);
            WithName(entityNode.Name);
            WithShowInAdvancedSection(entityNode.ShowInAdvancedSection);
            AllowEntityCreation(entityNode.IsEntityCreationAllowed);
            AllowEntityDeletion(entityNode.IsEntityDeletionAllowed);
            WithMnemonic(entityNode.Mnemonic);
        }
    }

    protected internal T Node { get; }

    /// <summary>
    /// Returns the same instance on every call, not a copy, so calls made on the builder after
    /// Build still change the node already handed out.
    /// </summary>
    public T Build()
    {
        return Node;
    }

    /// <summary>
    /// Called with no argument, this turns on-demand loading on.
    /// </summary>
    public TreeNodeBuilder<T> WithLoadOnDemandChildren(bool value = true)
    {
        Node.LoadOnDemandChildren = value;
        return this;
    }

    public TreeNodeBuilder<T> WithAccessRequiredRole(string role)
    {
        ValidationHelper.IsNotNull(role, nameof(role));
        Node.AddAccessRequiredRole(role);
        return this;
    }

    public TreeNodeBuilder<T> WithAccessRequiredRoles(IEnumerable<string> roles)
    {
        ValidationHelper.IsNotNull(roles, nameof(roles));
        Node.AddAccessRequiredRoles(roles);
        return this;
    }

    public TreeNodeBuilder<T> WithCommandIdentifier(string commandId)
    {
        ValidationHelper.IsNotNull(commandId, nameof(commandId));
        Node.AddCommandIdentifier(commandId);
        return this;
    }

    public TreeNodeBuilder<T> WithCommandIdentifiers(IEnumerable<string> commandIds)
    {
        ValidationHelper.IsNotNull(commandIds, nameof(commandIds));
        Node.AddCommandIdentifiers(commandIds);
        return this;
    }

    public TreeNodeBuilder<T> WithDescription(string description)
    {
        Node.Description = description;
        return this;
    }

    public TreeNodeBuilder<T> WithDisplayName(LocalizableString displayName)
    {
        Node.DisplayName = displayName;
        return this;
    }

    public TreeNodeBuilder<T> WithIconCssClass(string iconCssClass)
    {
        Node.IconCssClass = iconCssClass;
        return this;
    }

    public TreeNodeBuilder<T> WithId(Guid id)
    {
        ValidationHelper.IsValidId(id, nameof(id));
        Node.Id = id;
        return this;
    }

    public TreeNodeBuilder<T> WithIsDraggable(bool isDraggable)
    {
        Node.IsDraggable = isDraggable;
        return this;
    }

    public TreeNodeBuilder<T> WithName(string name)
    {
        Node.Name = name;
        return this;
    }

    public TreeNodeBuilder<T> WithFullName(string name)
    {
        Node.FullName = name;
        return this;
    }

    public TreeNodeBuilder<T> AllowEntityCreation(bool allowEntityCreation)
    {
        Node.IsEntityCreationAllowed = allowEntityCreation;
        return this;
    }

    public TreeNodeBuilder<T> AllowEntityDeletion(bool allowEntityDeletion)
    {
        Node.IsEntityDeletionAllowed = allowEntityDeletion;
        return this;
    }

    public TreeNodeBuilder<T> WithShowInAdvancedSection(bool showInAdvancedSection)
    {
        Node.ShowInAdvancedSection = showInAdvancedSection;
        return this;
    }

    public TreeNodeBuilder<T> WithChildren(IEnumerable<ITreeNode> nodes)
    {
        ValidationHelper.IsNotNull(nodes, nameof(nodes));
        Node.AddChildren(nodes);
        return this;
    }

    public TreeNodeBuilder<T> WithCanBeDeleted(bool canBeDeleted)
    {
        Node.CanBeDeleted = canBeDeleted;
        return this;
    }

    /// <summary>
    /// Accepts only a TreeNode here, while WithChildren takes any ITreeNode.
    /// </summary>
    public TreeNodeBuilder<T> WithChild(TreeNode node)
    {
        ValidationHelper.IsNotNull(node, nameof(node));
        Node.AddChild(node);
        return this;
    }
    public TreeNodeBuilder<T> WithMnemonic(string mnemonic)
    {
        Node.Mnemonic = mnemonic;
        return this;
    }
}
