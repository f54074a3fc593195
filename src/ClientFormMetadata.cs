/*
 * Client-side form description, holding the root content items, extra root tabs and table-mode
 * flags as plain properties for transfer.
 */
using System.Collections.Generic;

namespace Lordetro.Em2s.Configuration.Services;

public class ClientFormMetadata
{
    /// <summary>
    /// Starts with empty lists and an empty TypeName, while Type stays null.
    /// </summary>
    public ClientFormMetadata()
    {
        FixFirstColumn = false;
        CanMoveRow = false;
        Content = new();
        TypeName = string.Empty;
        AdditionalRootTabs = new();
    }

    /// <summary>
    /// The lists are stored as given, so they stay shared with the caller, and a null argument
    /// leaves that list null.
    /// </summary>
    public ClientFormMetadata(
        List<ClientFormMetadataItem> content,
        List<ClientFormMetadataItem> additionalRootTabs,
        string typeName, bool fixFirstColumn,
        bool canMoveRow)
    {
        Content = content;
        TypeName = typeName;
        FixFirstColumn = fixFirstColumn;
        CanMoveRow = canMoveRow;
        AdditionalRootTabs = additionalRootTabs;
    }

    public string TypeName { get; set; }
    public string Type { get; set; }
    public List<ClientFormMetadataItem> Content { get; }
    public List<ClientFormMetadataItem> AdditionalRootTabs { get; }
    public bool UseTableModeInArray { get; set; }
    public AllFieldsBehavior AllFieldsBehavior { get; set; }
    public bool FixFirstColumn { get; set; }
    public bool CanMoveRow { get; set; }
}
