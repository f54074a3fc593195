/*
 * A container item that dispatches itself to the visitor's tab overload.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services;

public class FormMetadataTab : FormMetadataContainer
{
    public FormMetadataTab() { }

    public override void Accept(ITranslateToClientDTOVisitor visitor)
    {
        ValidationHelper.IsNotNull(visitor, "visitor");
        visitor.Visit(this);
    }
}
