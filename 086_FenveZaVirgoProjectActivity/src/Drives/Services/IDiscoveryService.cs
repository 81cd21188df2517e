using System;
using FenveZa.Virgo.ProjectActivity.Drives.Discovery;
using FenveZa.Virgo.ProjectActivity.Drives.ImportSources;

namespace FenveZa.Virgo.ProjectActivity.Drives.Services
{
    /// <summary>
    /// Runs drive discovery. ConfigureDiscovery must come before StartDiscovery, because a start
    /// uses only the most recently configured settings. DiscoveryStarted and DiscoveryCompleted
    /// bracket each run. IsDiscoveryStopping is settable so a stop can be flagged while a run is
    /// still going. DiscoveredItems is untyped, so callers cast each item to the drive type they
    /// expect.
    /// </summary>
    public interface IDiscoveryService
    {
        /// <summary>
        /// Occurs after discovery has started.
        /// </summary>
        event EventHandler DiscoveryStarted;

        /// <summary>
        /// Occurs after discovery has completed.
        /// </summary>
        event EventHandler DiscoveryCompleted;

        /// <summary>
        /// Gets a value indicating whether discovery is running.
        /// </summary>
        bool IsDiscoveryRunning { get; }

        /// <summary>
        /// Gets or sets a value indicating whether discovery is stopping.
        /// </summary>
        bool IsDiscoveryStopping { get; set; }

        /// <summary>
        /// Gets the discovery settings passed in ConfigureDiscovery()
        /// </summary>
        IDiscoverySettings DiscoverySettings { get; }

        /// <summary>
        /// Gets a collection of discovered items.
        /// </summary>
        object[] DiscoveredItems { get; }

        /// <summary>
        /// Sets the discovery configuration to be used in the next call to <see cref="StartDiscovery"/>.
        /// </summary>
        /// <param name="discoverySettings">Arbitrary configuration parameters appropriate for the type of discovery being implemented.</param>
        void ConfigureDiscovery(IDiscoverySettings discoverySettings);

        /// <summary>
        /// Starts discovery based upon the <see cref="IDiscoverySettings"/> most recently passed in <see cref="ConfigureDiscovery"/>.
        /// </summary>
        void StartDiscovery();

        /// <summary>
        /// Cancels the current discovery.
        /// </summary>
        void CancelDiscovery();
    }
}
