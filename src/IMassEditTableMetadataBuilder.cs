/*
 * Receives a mass edit builder context so an implementation can declare views.
 */
namespace Lordetro.Em2s.Configuration.Services
{
    public interface IMassEditTableMetadataBuilder
    {
        void Configure(IMassEditionBuilderContext service);
    }
}
