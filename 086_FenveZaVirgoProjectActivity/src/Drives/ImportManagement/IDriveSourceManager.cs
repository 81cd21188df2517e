using FenveZa.Virgo.ProjectActivity.Drives.Discovery;
using FenveZa.Virgo.ProjectActivity.Drives.ImportSources;
using FenveZa.Virgo.ProjectActivity.Drives.Services;

namespace FenveZa.Virgo.ProjectActivity.Drives.ImportManagement
{
    /// <summary>
    /// Ties a discovery service to the import sources it fills. Settings go in through
    /// ConfigureDiscovery, then starting discovery on the service populates DriveSources.
    /// </summary>
    public interface IDriveSourceManager
    {
        /// <summary>
        /// Gets the instance of <see cref="IDiscoveryService"/> that this object wraps.
        /// </summary>
        IDiscoveryService DiscoveryService { get; }

        /// <summary>
        /// Gets the collection of import sources.  
        /// Use the <see cref="ConfigureDiscovery"/> and <see cref="DiscoveryService"/>. <see cref="IDiscoveryService.StartDiscovery"/> to populate this collection with discovered drives.
        /// </summary>
        IDriveSourceCollection DriveSources { get; }

        /// <summary>
        /// Sets the discovery configuration to be used by the <see cref="DiscoveryService"/>.
        /// </summary>
        /// <param name="discoverySettings">The settings to use for the next discovery.</param>
        void ConfigureDiscovery(IDiscoverySettings discoverySettings);
    }
}
