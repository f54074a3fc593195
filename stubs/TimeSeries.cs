// Stand-in for the Em2s platform SDK (FendaVia.Em2s.TimeSeries): the types that the library names.
// It is not the platform's own code.
namespace FendaVia.Em2s.TimeSeries;

public interface ITimeSeriesSource
{
}

public abstract class ValidatorBase<T>
{
}
