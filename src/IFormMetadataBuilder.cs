/*
 * Receives the form metadata service so an implementation can configure forms.
 */
using FendaVia.Em2s;
using System.Collections.Immutable;

namespace Lordetro.Em2s.Configuration.Services
{
    public interface IFormMetadataBuilder
    {
        void Configure(IFormMetadataService service);
    }
}
