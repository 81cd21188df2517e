using System.Collections.Generic;
using FenveZa.Comms.Discovery;

namespace FenveZa.Services.Discovery
{
    /// <summary>
    /// Defines the interface for XML connection helpers
    /// </summary>
    public interface IDiscoveryXMLFileHelper
    {
        /// <summary>
        /// Gets the connection settings
        /// </summary>
        DiscoverySettings ConnectionSettings
        {
            // Can return null, in which case DiscoverySettings.LoadDefaults falls back to fresh
            // defaults.
            get;
        }

        /// <summary>
        /// Function to update the connection settings
        /// </summary>
        /// <param name="settings"><see cref="DiscoverySettings"/> to update</param>
        /// <returns><c>true</c> on success, <c>false</c> otherwise</returns>
        bool UpdateConnectionSettings(DiscoverySettings settings);

        /// <summary>
        /// Function to update the favourite connections
        /// </summary>
        /// <param name="discoveredAndMonitoredDrives"><see cref="IDiscoveredAndMonitoredDrive"/> to update</param>
        /// <returns><c>true</c> on success, <c>false</c> otherwise</returns>
        bool UpdateFavouriteConnections(List<IDiscoveredAndMonitoredDrive> discoveredAndMonitoredDrives);
    }

}
