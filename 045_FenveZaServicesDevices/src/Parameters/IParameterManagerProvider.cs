namespace FenveZa.Services.Devices.Parameters
{
    /// <summary>
    /// Implemented by any type that can supply its IParameterManager.
    /// </summary>
    public interface IParameterManagerProvider
    {
        /// <summary>
        /// Gets the parameter manager.
        /// </summary>
        /// <value>
        /// The parameter manager.
        /// </value>
        IParameterManager ParameterManager { get; }
    }
}
