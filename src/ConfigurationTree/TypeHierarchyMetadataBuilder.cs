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

    public override HierarchyMetadataBuilder<T> AddChildInHierarchy(Type t)
    {
        ValidationHelper.IsNotNull(t, nameof(t));
        allowedChildren[t] = null;
        return this;
    }

    public override HierarchyMetadataBuilder<T> AddChildInHierarchyAsFolder(Type t, LocalizableString folderDisplayName)
    {
        ValidationHelper.IsNotNull(t, nameof(t));
        allowedChildren[t] = folderDisplayName;
        return this;
    }
}
