/*
 * Names the physical-drive discovery service for the base manager and decides which discovered
 * physical drives become import sources.
 */
using System.ComponentModel.Composition;
using FenveZa.Services.Discovery;
using FenveZa.Virgo.Project.Drives.ImportSources;
using FenveZa.Virgo.ProjectActivity.Drives.Discovery;
using FenveZa.Virgo.ProjectActivity.Drives.ImportManagement;
using FenveZa.Virgo.ProjectActivity.Drives.ImportSources;
using FenveZa.Virgo.ProjectActivity.Drives.Services;

namespace FenveZa.Virgo.Project.Drives.ImportManagement
{
    [Export("Virgo.Project.Drives.ImportManagement.PhysicalDriveSourceManager", typeof(IDriveSourceManager))]
    public class PhysicalDriveSourceManager : DriveSourceManager<IDiscoveredPhysicalDrive>
    {
        #region Implementation of DriveSourceManager<IDiscoveredPhysicalDrive>

        protected override string DiscoveryServiceName
        {
            get
            {
                // Must equal the export name on PhysicalDriveDiscoveryService, or the base class
                // cannot resolve the service.
                return "Services.Discovery.PhysicalDriveDiscoveryService";
            }
        }

        protected override IDriveSource CreateDriveSource(IDiscoveredPhysicalDrive discoveredItem)
        {
            // A drive is listed if its discovery status is Active or its device status is anything
            // other than Offline. Only a drive that is both not Active and Offline returns null,
            // so the base class leaves it out.
            if (discoveredItem.Drive.DriveDiscoveredStatus == DriveDiscoveryStatus.Active ||
                discoveredItem.Drive.DeviceStatus != DeviceStatus.Offline)
            {
                var drive = new PhysicalDriveSourceViewModel(discoveredItem);
                return drive;
            }

            return null;
        }

        #endregion
    }
}
