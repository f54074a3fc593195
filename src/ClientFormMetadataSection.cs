/*
 * A client entry typed "section" that holds nested client items in Content, its name in Section
 * and a collapsed flag.
 */
using FendaVia.Em2s;
using System.Collections.Generic;

namespace Lordetro.Em2s.Configuration.Services;

public class ClientFormMetadataSection(
    List<ClientFormMetadataItem> content,
    int? order,
    LocalizableString displayName,
    string propertyName,
    bool isCollapsed) : ClientFormMetadataItem("section", order, displayName)
{
    public List<ClientFormMetadataItem> Content { get; } = content;

    public string Section { get; set; } = propertyName;

    public bool IsCollapsed { get; set; } = isCollapsed;
}
