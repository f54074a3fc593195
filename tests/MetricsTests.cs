/*
 * Checks that ConfigurationToolInstrumentation publishes, per user, the duration of a version
 * application and the counts of errors and warnings. The listener starts after both
 * EndOfVersionApplication calls, so values are only seen if the instrumentation holds them and
 * reports them through observable instruments when RecordObservableInstruments is called.
 */
using System.Diagnostics.Metrics;
using FendaVia.Em2s;
using FendaVia.Em2s.Configuration;
using Lordetro.Em2s.Configuration.Services.Metrics;
using Microsoft.Extensions.DependencyInjection;

namespace Lordetro.Em2s.Configuration.Services.Tests;

public class MetricsTests
{
    [Fact]
    public void EndOfVersionApplication_PublishesDurationErrorsAndWarningsPerUser()
    {
        using var services = new ServiceCollection().AddMetrics().BuildServiceProvider();
        var meterFactory = services.GetRequiredService<IMeterFactory>();
        var instrumentation = new ConfigurationToolInstrumentation(meterFactory);

        var results = new ConfigurationVersionValidationResults();
        var firstObject = new ObjectValidationResults();
        // Warnings come from both objects and from the version level, three in all, with one
        // error.
        firstObject.Errors.Add(new ObjectValidationError(ObjectValidationErrorType.Warning));
        firstObject.Errors.Add(new ObjectValidationError(ObjectValidationErrorType.Error));
        var secondObject = new ObjectValidationResults();
        secondObject.Errors.Add(new ObjectValidationError(ObjectValidationErrorType.Warning));
        results.ObjectsResults.Add(firstObject);
        results.ObjectsResults.Add(secondObject);
        results.Errors.Add(new ObjectValidationError(ObjectValidationErrorType.Warning));

        var alice = new ConfigurationVersionApplicationContext { User = new ConfigurationUser("alice") };
        instrumentation.EndOfVersionApplication(alice.GetUsernameOrDefault(), 1200, results);
        // A context with no user reports as DefaultUser.
        instrumentation.EndOfVersionApplication(new ConfigurationVersionApplicationContext().GetUsernameOrDefault(), 300,
            new ConfigurationVersionValidationResults());

        var measured = new Dictionary<(string Instrument, string User), double>();
        using var listener = new MeterListener();
        listener.InstrumentPublished = (instrument, l) =>
        {
            // Matching the scope keeps only meters made by this factory, not others with the same
            // name in the process.
            if (instrument.Meter.Scope == meterFactory && instrument.Meter.Name == ConfigurationToolInstrumentation.MeterName)
            {
                l.EnableMeasurementEvents(instrument);
            }
        };
        // Keyed by instrument and first tag, so a later value for the same user and instrument
        // overwrites an earlier one.
        listener.SetMeasurementEventCallback<double>((instrument, value, tags, _) => measured[(instrument.Name, (string)tags[0].Value)] = value);
        listener.SetMeasurementEventCallback<int>((instrument, value, tags, _) => measured[(instrument.Name, (string)tags[0].Value)] = value);
        listener.Start();
        listener.RecordObservableInstruments();

        // Three instruments for two users; DefaultUser's empty results still report zero counts.
        Assert.Equal(6, measured.Count);
        Assert.Equal(1200, measured[(ConfigurationToolInstrumentation.ConfigurationVersionAppDurationGaugeName, "alice")]);
        Assert.Equal(3, measured[(ConfigurationToolInstrumentation.WarningsCounterName, "alice")]);
        Assert.Equal(1, measured[(ConfigurationToolInstrumentation.ErrorsCounterName, "alice")]);
        Assert.Equal(300, measured[(ConfigurationToolInstrumentation.ConfigurationVersionAppDurationGaugeName, "DefaultUser")]);
        Assert.Equal(0, measured[(ConfigurationToolInstrumentation.ErrorsCounterName, "DefaultUser")]);
        Assert.Equal(0, measured[(ConfigurationToolInstrumentation.WarningsCounterName, "DefaultUser")]);
    }
}
