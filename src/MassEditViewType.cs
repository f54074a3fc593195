/*
 * Kinds of mass edit view: assets, time series or validators.
 */
namespace Lordetro.Em2s.Configuration.Services
{
    public enum MassEditViewType
    {
        Asset,
        TimeSeries,
        Validators
    }
}
