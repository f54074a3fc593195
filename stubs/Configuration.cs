// Stand-in for the Em2s platform SDK (FendaVia.Em2s.Configuration): only the members that the
// library calls. It is not the platform's own code.
namespace FendaVia.Em2s.Configuration;

public class ConfigurationVersion
{
}

public enum ObjectValidationErrorType
{
    Warning,
    Error
}

public class ObjectValidationError(ObjectValidationErrorType type)
{
    public ObjectValidationErrorType Type { get; } = type;
}

public class ObjectValidationResults
{
    public List<ObjectValidationError> Errors { get; } = [];
}

/// <summary>The validation of a configuration version: per-object results and version-level errors.</summary>
public class ConfigurationVersionValidationResults
{
    public List<ObjectValidationResults> ObjectsResults { get; } = [];
    public List<ObjectValidationError> Errors { get; } = [];
}
