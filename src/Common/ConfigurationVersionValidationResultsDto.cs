namespace Lordetro.Em2s.Configuration.Common
{
    /// <summary>
    /// Validation results of an applied configuration version, as IExecutionVersionManager returns them.
    /// </summary>
    public class ConfigurationVersionValidationResultsDto
    {
    }
}
