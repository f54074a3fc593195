/*
 * Base for items that hold other items and can start collapsed.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services;

public abstract class FormMetadataContainer : FormMetadataItem
{
    protected FormMetadataContainer() { }

    public bool IsCollapsed { get; set; }
}
