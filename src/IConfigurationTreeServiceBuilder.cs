/*
 * Receives the configuration tree service so an implementation can populate it.
 */
using Lordetro.Em2s.Configuration.Services.ConfigurationTree;

namespace Lordetro.Em2s.Configuration.Services
{
    public interface IConfigurationTreeServiceBuilder
    {
        void Configure(IConfigurationTreeService service);
    }
}
