namespace FenveZa.Virgo.ProjectActivity.Drives.Discovery
{
    /// <summary>
    /// Settings handed to a discovery service; callers check IsValid before using them to start
    /// discovery.
    /// </summary>
    public interface IDiscoverySettings
    {
        /// <summary>
        /// Gets a value indicating whether the current state of <see cref="IDiscoverySettings"/> is consistent and valid.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Gets a string summarizing the current settings.
        /// </summary>
        string Summary { get; }
    }
}
