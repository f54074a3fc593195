/*
 * Reports the running configuration version and applies a version described by an application
 * context, returning its validation results.
 */
using System.Threading.Tasks;

using FendaVia.Em2s.Configuration;
using Lordetro.Em2s.Configuration.Common;

namespace Lordetro.Em2s.Configuration.Services
{
    public interface IExecutionVersionManager
    {
        Task<ConfigurationVersion> GetRunningVersionAsync();

        Task<ConfigurationVersionValidationResultsDto> ApplyAsync(ConfigurationVersionApplicationContext context);
    }
}
