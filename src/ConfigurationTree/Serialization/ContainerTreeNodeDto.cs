/*
 * Serializable form of a container node. It stores child command identifiers as a plain array
 * marked as a data member and declares both concrete container DTOs as known subtypes.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using NJsonSchema.Annotations;
using FendaVia.Em2s;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree.Serialization;

[DataContract(Name = "ContainerTreeNode")]
[KnownType(typeof(NodeContainerNodeDto))]
[KnownType(typeof(EntityContainerNodeDto))]
[JsonSchema(Name = "ContainerTreeNode")]
public abstract class ContainerTreeNodeDto : TreeNodeDto, IContainerTreeNode
{
    protected ContainerTreeNodeDto()
    {
    }

    protected ContainerTreeNodeDto(IContainerTreeNode treeNode)
        : base(treeNode)
    {
        ValidationHelper.IsNotNull(treeNode, default);

        // ToArray makes a new array, so later additions to the source list do not reach the DTO.
        ChildrenCommandIdentifiers = treeNode.ChildrenCommandIdentifiers?.ToArray() ?? Array.Empty<string>();
    }

    [DataMember]
    public string[] ChildrenCommandIdentifiers { get; set; }

    /// <summary>
    /// Wraps the array on every read and turns a null array into an empty list. A null array is
    /// what the parameterless constructor leaves behind.
    /// </summary>
    IReadOnlyList<string> IContainerTreeNode.ChildrenCommandIdentifiers => new ReadOnlyCollection<string>(ChildrenCommandIdentifiers ?? Array.Empty<string>());
}
