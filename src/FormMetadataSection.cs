/*
 * A named container item that dispatches itself to the visitor's section overload.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services;

public class FormMetadataSection : FormMetadataContainer
{
    public FormMetadataSection() { }

    public override void Accept(ITranslateToClientDTOVisitor visitor)
    {
        ValidationHelper.IsNotNull(visitor, "visitor");
        visitor.Visit(this);
    }
}
