/*
 * Publishes per-user metrics on one meter: the duration, error count and warning count of the
 * latest configuration version application. EndOfVersionApplication is the only write path. It
 * counts results by severity and stores one tagged measurement per user in each of three
 * concurrent dictionaries. The observable instruments read those dictionaries through callbacks
 * whenever metrics are collected. Each collection therefore reports the last value stored for
 * every user seen so far, and entries are never removed.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Diagnostics.Metrics;
using FendaVia.Em2s;
using FendaVia.Em2s.Configuration;
using Lordetro.Em2s.Configuration;

namespace Lordetro.Em2s.Configuration.Services.Metrics;
public class ConfigurationToolInstrumentation
{
    public const string MeterName = "Em2s.ConfigurationTool";
    public const string ConfigurationVersionAppDurationGaugeName = "em2s_configuration_version_duration";
    public const string ErrorsCounterName = "em2s_configuration_error_counter";
    public const string WarningsCounterName = "em2s_configuration_warning_counter";

    private const string UserNameTag = "UserName";

    private readonly ObservableGauge<double> configurationVersionAppDurationGauge;
    private readonly ObservableUpDownCounter<int> configurationToolErrorCounter;
    private readonly ObservableUpDownCounter<int> configurationToolWarningCounter;
    /// <summary>
    /// Keyed by user name, with each value already tagged with that same name, so the callbacks can
    /// return the values directly.
    /// </summary>
    private readonly ConcurrentDictionary<string, Measurement<double>> configurationVersionDuration = new();
    private readonly ConcurrentDictionary<string, Measurement<int>> errorsCounts = new();
    private readonly ConcurrentDictionary<string, Measurement<int>> warningCounts = new();

    public ConfigurationToolInstrumentation(IMeterFactory meterFactory)
    {
        var meter = meterFactory.Create(name: MeterName);
        // The callbacks capture the dictionaries themselves. ConcurrentDictionary.Values returns a
        // snapshot, so a collection can run while a write is in progress.
        configurationVersionAppDurationGauge = meter.CreateObservableGauge(ConfigurationVersionAppDurationGaugeName, () => configurationVersionDuration.Values, unit: "ms", description: "Total duration of configuration version application.");
        // The observed values are the last counts, not running totals. A later run with fewer
        // errors lowers the reported figure.
        configurationToolErrorCounter = meter.CreateObservableUpDownCounter(ErrorsCounterName, () => errorsCounts.Values, unit: "Error", description: "Total number of configuration errors");
        configurationToolWarningCounter = meter.CreateObservableUpDownCounter(WarningsCounterName, () => warningCounts.Values, unit: "Warning", description: "Total number of configuration warnings");
    }

    /// <summary>
    /// The duration is stored as given, and the gauge declares its unit as ms. For example, results
    /// with two object-level errors and one version-level error record an error count of 3.
    /// </summary>
    public void EndOfVersionApplication(string username, double duration, ConfigurationVersionValidationResults results)
    {
        int warningsCount = GetResultCount(results, ObjectValidationErrorType.Warning);
        int errorsCount = GetResultCount(results, ObjectValidationErrorType.Error);

        SetConfigurationVersionDuration(username, duration);
        SetErrorCount(username, errorsCount);
        SetWarningCount(username, warningsCount);
    }

    private void SetConfigurationVersionDuration(string username, double duration)
    {
        Measurement<double> measurement = CreateMeasurement(duration, username);
        // The update factory ignores the old value and returns the new measurement, so the latest
        // call for a user replaces any earlier one.
        configurationVersionDuration.AddOrUpdate(username, addValue: measurement, updateValueFactory: (_, _) => measurement);
    }

    private void SetErrorCount(string username, int errorsNumber)
    {
        Measurement<int> measurement = CreateMeasurement(errorsNumber, username);
        errorsCounts.AddOrUpdate(username,
                                 addValue: measurement,
                                 updateValueFactory: (_, _) => measurement);
    }

    private void SetWarningCount(string username, int warningsNumber)
    {
        Measurement<int> measurement = CreateMeasurement(warningsNumber, username);
        warningCounts.AddOrUpdate(username,
                                  addValue: measurement,
                                  updateValueFactory: (_, _) => measurement);
    }

    private int GetResultCount(ConfigurationVersionValidationResults result, ObjectValidationErrorType errorType)
    {
        // Adds the matching errors across all object results to the matching version-level errors.
        // Null entries in object results are not counted. For example, object errors [Warning,
        // Error] and [Error] plus version errors [Error] give 3 errors and 1 warning.
        return result.ObjectsResults.SelectMany(x => x.Errors).Count(e => e?.Type == errorType) + result.Errors.Count(error => error.Type == errorType);
    }

    private Measurement<T> CreateMeasurement<T>(T value, string tagValue) where T : struct
    {
        // Each measurement carries a single UserName tag whose value is the given user name.
        return new Measurement<T>(value, new TagList { new KeyValuePair<string, object?>(UserNameTag, tagValue) });
    }
}

public static class ConfigurationToolInstrumentationExtensions
{
    public static string GetUsernameOrDefault(this ConfigurationVersionApplicationContext context)
    {
        const string DefaultUser = "DefaultUser";
        // Conditional access lets a null context or user fall back to "DefaultUser"; otherwise the
        // user's ToString text is used.
        return context?.User?.ToString() ?? DefaultUser;
    }
}
