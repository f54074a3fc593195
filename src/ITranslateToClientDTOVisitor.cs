/*
 * Visitor with one overload per form metadata element: tab, field, group and section.
 */
namespace Lordetro.Em2s.Configuration.Services
{
    public interface ITranslateToClientDTOVisitor
    {
        void Visit(FormMetadataTab item);
        void Visit(FormMetadataField item);
        void Visit(FormMetadataGroup item);
        void Visit(FormMetadataSection item);
    }
}
