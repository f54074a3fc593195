/*
 * Base serializable form shared by all tree node DTOs, with one settable property per ITreeNode
 * member, each marked as a data member. The copying constructor takes any ITreeNode and turns null
 * lists into empty arrays. It also converts each child through TreeNodeTranslator.ToDto, so one
 * call turns a whole subtree into DTOs. The explicit ITreeNode list members wrap the arrays
 * read-only and use empty ones for null, since JSON may leave arrays unset. Subclasses fix Type,
 * which TreeNodeJsonConverter needs to pick the class when reading.
 */
using NJsonSchema.Annotations;
using FendaVia.Em2s;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree.Serialization
{
    [JsonSchema(Name = "TreeNode")]
    [DataContract(Name = "TreeNode")]
    [KnownType(typeof(EntityNodeDto))]
    [KnownType(typeof(ContainerTreeNodeDto))]
    public abstract class TreeNodeDto : ITreeNode
    {
        /// <summary>
        /// Leaves the property defaults in place: IsDraggable, IsEntityCreationAllowed and
        /// IsEntityDeletionAllowed start true, so JSON that omits them keeps true, while
        /// CanBeDeleted and ShowInAdvancedSection start false.
        /// </summary>
        protected TreeNodeDto()
        {
        }

        protected TreeNodeDto(ITreeNode treeNode)
        {
            ValidationHelper.IsNotNull(treeNode);

            // Null lists from the source become empty arrays.
            AccessRequiredRoles = treeNode.AccessRequiredRoles?.ToArray() ?? Array.Empty<string>();
            CommandIdentifiers = treeNode.CommandIdentifiers?.ToArray() ?? Array.Empty<string>();
            // Each child goes through ToDto(ITreeNode), which accepts only ContainerTreeNode and
            // EntityNode; a child that is already a DTO, or of any other class, throws
            // NotSupportedException.
            Children = treeNode.Children?.Select(c => c.ToDto())?.ToArray() ?? Array.Empty<TreeNodeDto>();
            Description = treeNode.Description;
            DisplayName = treeNode.DisplayName;
            LoadOnDemandChildren = treeNode.LoadOnDemandChildren;
            IconCssClass = treeNode.IconCssClass;
            Id = treeNode.Id;
            IsDraggable = treeNode.IsDraggable;
            IsEntityCreationAllowed = treeNode.IsEntityCreationAllowed;
            IsEntityDeletionAllowed = treeNode.IsEntityDeletionAllowed;
            Name = treeNode.Name;
            CanBeDeleted = treeNode.CanBeDeleted;
            FullName = treeNode.FullName;
            ShowInAdvancedSection = treeNode.ShowInAdvancedSection;
            Mnemonic = treeNode.Mnemonic;
        }

        /// <inheritdoc />
        [DataMember]
        public string[] AccessRequiredRoles { get; set; }

        /// <inheritdoc />
        [DataMember]
        public string[] CommandIdentifiers { get; set; }

        /// <inheritdoc />
        [DataMember]
        public TreeNodeDto[] Children { get; set; }

        /// <inheritdoc />
        [DataMember]
        public string Description { get; set; }

        /// <inheritdoc />
        [DataMember]
        public LocalizableString DisplayName { get; set; }

        /// <inheritdoc />
        [DataMember]
        public bool LoadOnDemandChildren { get; set; }

        /// <inheritdoc />
        [DataMember]
        public string IconCssClass { get; set; }

        /// <inheritdoc />
        [DataMember]
        public Guid Id { get; set; }

        /// <inheritdoc />
        [DataMember]
        public bool IsDraggable { get; set; } = true;

        /// <inheritdoc />
        [DataMember]
        public bool IsEntityCreationAllowed { get; set; } = true;

        /// <inheritdoc />
        [DataMember]
        public bool IsEntityDeletionAllowed { get; set; } = true;

        /// <inheritdoc />
        [DataMember]
        public string Name { get; set; }

        /// <inheritdoc />
        [DataMember]
        public bool CanBeDeleted { get; set; }

        /// <inheritdoc />
        [DataMember]
        public string FullName { get; set; }

        /// <inheritdoc />
        [DataMember]
        public bool ShowInAdvancedSection { get; set; }

        /// <inheritdoc />
        [DataMember]
        public abstract TreeNodeType Type { get; }

        /// <inheritdoc />
        [DataMember]
        public string Mnemonic { get; set; }

        /// <inheritdoc />
        IReadOnlyList<string> ITreeNode.AccessRequiredRoles => new ReadOnlyCollection<string>(AccessRequiredRoles ?? Array.Empty<string>());

        /// <inheritdoc />
        IReadOnlyList<string> ITreeNode.CommandIdentifiers => new ReadOnlyCollection<string>(CommandIdentifiers ?? Array.Empty<string>());

        /// <inheritdoc />
        IReadOnlyList<ITreeNode> ITreeNode.Children => new ReadOnlyCollection<TreeNodeDto>(Children ?? Array.Empty<TreeNodeDto>());
    }
}
