/*
 * A single form field with advanced-section, display-format and dropdown settings, which
 * dispatches itself to the visitor's field overload.
 */
using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services;

public class FormMetadataField : FormMetadataItem
{
    public FormMetadataField() { }

    public bool ShowInAdvancedSection { get; set; }

    public string DisplayFormat { get; set; }

    public bool IsDropdownList { get; set; }

    public override void Accept(ITranslateToClientDTOVisitor visitor)
    {
        ValidationHelper.IsNotNull(visitor, "visitor");

        visitor.Visit(this);
    }
}
