namespace Lordetro.Em2s.Configuration.Services
{
    /// <summary>
    /// Setup default values in a configuration object or application entity. Supports hierarchical values.
    /// </summary>
    public interface IDefaultValueProcessor
    {
        /// <summary>
        /// Fills default values into the given instance, including nested hierarchical values.
        /// </summary>
        void ApplyDefaultValues(object instance);
    }
}
