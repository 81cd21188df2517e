namespace FenveZa.Connection
{
    /// <summary>
    /// Provides connection settings
    /// </summary>
    /// <remarks>
    /// Primarily used to set the default settings for a drive. They should generally be
    /// connectivity (e.g. COM port) settings, rather than anything specific to the platform
    /// being targeted.
    /// </remarks>
    public interface IConnectionSettingsProvider
    {
        /// <summary>
        /// Gets the connection settings
        /// </summary>
        ConnectionSettings Settings { get; }
    }
}
