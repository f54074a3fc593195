/*
 * A client entry typed "tab" that holds nested client items; its name is kept in a property called
 * Group.
 */
using FendaVia.Em2s;
using System.Collections.Generic;

namespace Lordetro.Em2s.Configuration.Services;

public class ClientFormMetadataTabItem(List<ClientFormMetadataItem> content, int? order, LocalizableString displayName, string propertyName) : ClientFormMetadataItem("tab", order, displayName)
{
    public List<ClientFormMetadataItem> Content { get; } = content;

    public string Group { get; set; } = propertyName;
}
