/*
 * Defines the read-only shape shared by every configuration tree node: identity, names, display
 * texts, required roles, command identifiers, flags and children. The JsonConverter attribute
 * sends Newtonsoft deserialization of any ITreeNode to TreeNodeJsonConverter, which picks the DTO
 * class from the node's type value.
 */
using Newtonsoft.Json;
using Lordetro.Em2s.Configuration.Services.ConfigurationTree.Serialization;
using FendaVia.Em2s;
using System;
using System.Collections.Generic;

namespace Lordetro.Em2s.Configuration.Services.ConfigurationTree.Abstraction
{
    [JsonConverter(typeof(TreeNodeJsonConverter))]
    public interface ITreeNode
    {
        /// <summary>
        /// An empty list lets every user see the node; otherwise the user needs at least one of
        /// these roles.
        /// </summary>
        IReadOnlyList<string> AccessRequiredRoles { get; }
        IReadOnlyList<string> CommandIdentifiers { get; }
        IReadOnlyList<ITreeNode> Children { get; }
        string Description { get; }
        LocalizableString DisplayName { get; }
        bool LoadOnDemandChildren { get; }
        string IconCssClass { get; }
        Guid Id { get; }
        bool IsDraggable { get; }
        bool IsEntityCreationAllowed { get; }
        bool IsEntityDeletionAllowed { get; }
        string Name { get; }
        bool CanBeDeleted { get;  }
        string FullName { get; }
        bool ShowInAdvancedSection { get; }
        TreeNodeType Type { get; }
        string Mnemonic { get; }

    }
}
