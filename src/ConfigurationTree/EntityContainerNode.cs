/*
 * Container node that also keeps a de-duplicated list of entity type names, filled either from CLR
 * types resolved through data contract metadata or from names given directly. Create and Clone are
 * the entry points: they return a builder preloaded with one type or with a copy of this node's
 * state. The builder's methods reach the internal add methods here.
 */
using System.Collections.ObjectModel;
using FendaVia.Em2s;
using FendaVia.Em2s.Metadata;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree;

public class EntityContainerNode : ContainerTreeNode, IEntityContainerNode
{
    private readonly List<string> entityTypes;

    public EntityContainerNode()
    {
        entityTypes = new List<string>();
        EntityTypes = new ReadOnlyCollection<string>(entityTypes);
        // Overrides the base default of false, so new entity containers load their children on
        // demand. A builder cloning another node sets the flag again from the source.
        LoadOnDemandChildren = true;
    }

    public IReadOnlyList<string> EntityTypes { get; }

    public bool HierarchicalMode { get; internal set; }

    public override TreeNodeType Type => TreeNodeType.EntityContainer;

    public static EntityContainerNodeBuilder Create<T>()
    {
        return new EntityContainerNodeBuilder().WithEntityType(typeof(T));
    }

    public EntityContainerNodeBuilder Clone()
    {
        return new EntityContainerNodeBuilder(this);
    }

    internal void AddEntityType(Type type)
    {
        ValidationHelper.IsNotNull(type, nameof(type));
        // When the metadata lookup returns null, the type is skipped without error and the list
        // stays unchanged.
        string? typename = MetadataHelper.GetDataContractFullName(type);
        if (typename is not null)
        {
            if (!entityTypes.Contains(typename))
            {
                entityTypes.Add(typename);
            }
        }
    }

    /// <summary>
    /// Names given as strings are stored as they are, with no metadata lookup. They only count as
    /// duplicates of type-derived entries if they match the data contract full name exactly.
    /// </summary>
    internal void AddEntityType(string type)
    {
        ValidationHelper.IsNotNull(type, nameof(type));
       
        if (!entityTypes.Contains(type))
        {
            entityTypes.Add(type);
        }
    }

    internal void AddEntityTypes(IEnumerable<Type> types)
    {
        ValidationHelper.IsNotNull(types, nameof(types));
        foreach (Type type in types)
        {
            AddEntityType(type);
        }
    }
    
    internal void AddEntityTypes(IEnumerable<string> types)
    {
        ValidationHelper.IsNotNull(types, nameof(types));
        foreach (var type in types)
        {
            AddEntityType(type);
        }
    }

}
