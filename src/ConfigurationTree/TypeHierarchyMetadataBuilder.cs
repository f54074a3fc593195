using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree;

/// <summary>
/// Records the child types allowed under T into the tree service's hierarchy, with the folder
/// display name of those shown in a folder.
/// </summary>
internal class TypeHierarchyMetadataBuilder<T> : HierarchyMetadataBuilder<T> where T : class
{
    private readonly Dictionary<Type, LocalizableString> allowedChildren;

    internal TypeHierarchyMetadataBuilder(Dictionary<Type, LocalizableString> allowedChildren)
    {
        this.allowedChildren = allowedChildren;
    }

    /// <summary>
    /// A child outside any folder is recorded with a null folder display name.
    /// </summary>
    public override HierarchyMetadataBuilder<T> AddChildInHierarchy(Type t)
    {
        return AddChildInHierarchyAsFolder(t, null);
    }

    public override HierarchyMetadataBuilder<T> AddChildInHierarchyAsFolder(Type t, LocalizableString folderDisplayName)
    {
        ValidationHelper.IsNotNull(t, nameof(t));
        allowedChildren[t] = folderDisplayName;
        return this;
    }
}
