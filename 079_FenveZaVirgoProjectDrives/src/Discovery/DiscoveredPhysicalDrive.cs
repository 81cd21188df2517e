/*
 * Wraps a discovered-and-monitored drive so it can be handled as a discovered physical drive; the
 * wrapped instance is set once in the constructor and then only read.
 */
using FenveZa.Services.Discovery;
using FenveZa.Virgo.ProjectActivity.Drives.Discovery;

namespace FenveZa.Virgo.Project.Drives.Discovery
{
    public class DiscoveredPhysicalDrive : IDiscoveredPhysicalDrive
    {
        #region "Constructors"

        public DiscoveredPhysicalDrive(IDiscoveredAndMonitoredDrive discoveredDrive)
        {
            Drive = discoveredDrive;
        }

        #endregion

        #region "Properties"

        public IDiscoveredAndMonitoredDrive Drive { get; private set; }

        #endregion
    }
}
