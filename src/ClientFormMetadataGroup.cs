/*
 * A client entry typed "group" that holds nested client items in Content, its name in Group and a
 * collapsed flag.
 */
using FendaVia.Em2s;
using System.Collections.Generic;

namespace Lordetro.Em2s.Configuration.Services;

public class ClientFormMetadataGroup(List<ClientFormMetadataItem> content, int? order, LocalizableString displayName, string propertyName, bool isCollapsed) : ClientFormMetadataItem("group", order, displayName)
{
    public List<ClientFormMetadataItem> Content { get; } = content;
    public string Group { get; set; } = propertyName;
    public bool IsCollapsed { get; set; } = isCollapsed;
}
