// Plays the host once: creates the library's classes, hands in what a host would, runs each job on
// sample data and prints what comes back.
using System.Diagnostics.Metrics;
using FendaVia.Em2s;
using FendaVia.Em2s.Configuration;
using Lordetro.Em2s.Configuration.Services;
using Lordetro.Em2s.Configuration.Services.Metrics;
using Microsoft.Extensions.DependencyInjection;

// Job 9: configuration tool metrics per user.
using (var services = new ServiceCollection().AddMetrics().BuildServiceProvider())
{
    var meterFactory = services.GetRequiredService<IMeterFactory>();
    var instrumentation = new ConfigurationToolInstrumentation(meterFactory);

    var results = new ConfigurationVersionValidationResults();
    var objectResults = new ObjectValidationResults();
    objectResults.Errors.Add(new ObjectValidationError(ObjectValidationErrorType.Error));
    objectResults.Errors.Add(new ObjectValidationError(ObjectValidationErrorType.Warning));
    results.ObjectsResults.Add(objectResults);
    results.Errors.Add(new ObjectValidationError(ObjectValidationErrorType.Error));

    var context = new ConfigurationVersionApplicationContext { User = new ConfigurationUser("alice") };
    instrumentation.EndOfVersionApplication(context.GetUsernameOrDefault(), 1250.5, results);
    instrumentation.EndOfVersionApplication(new ConfigurationVersionApplicationContext().GetUsernameOrDefault(), 310, new ConfigurationVersionValidationResults());

    Console.WriteLine("== Metrics (" + ConfigurationToolInstrumentation.MeterName + ")");
    using var listener = new MeterListener();
    listener.InstrumentPublished = (instrument, l) =>
    {
        if (instrument.Meter.Scope == meterFactory)
        {
            l.EnableMeasurementEvents(instrument);
        }
    };
    listener.SetMeasurementEventCallback<double>((instrument, value, tags, _) => Console.WriteLine($"{instrument.Name} {tags[0].Key}={tags[0].Value}: {value} {instrument.Unit}"));
    listener.SetMeasurementEventCallback<int>((instrument, value, tags, _) => Console.WriteLine($"{instrument.Name} {tags[0].Key}={tags[0].Value}: {value} {instrument.Unit}"));
    listener.Start();
    listener.RecordObservableInstruments();
}
