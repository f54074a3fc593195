using FendaVia.Em2s;

namespace Lordetro.Em2s.Configuration.Services
{
    /// <summary>Log context used to associate a log entry to a configuration version for the version application service.</summary>
    public class ConfigurationVersionApplicationContext
    {
        /// <summary>Configuration version identifier.</summary>
        public int? VersionId { get; set; }

        /// <summary>Current configuration log progress.</summary>
        public IProgress Progress { get; set; }

        /// <summary>Configuration user who raised the request.</summary>
        public ConfigurationUser User { get; set; }
    }
}
