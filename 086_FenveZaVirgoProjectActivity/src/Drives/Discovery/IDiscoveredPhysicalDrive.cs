using FenveZa.Services.Discovery;

namespace FenveZa.Virgo.ProjectActivity.Drives.Discovery
{
    /// <summary>
    /// Discovered drive that stands for a physical device on the network, exposing the underlying
    /// monitored drive.
    /// </summary>
    public interface IDiscoveredPhysicalDrive : IDiscoveredDrive
    {
        /// <summary>
        /// Gets the physical drive that was discovered on the network.
        /// </summary>
        IDiscoveredAndMonitoredDrive Drive { get; }
    }
}
