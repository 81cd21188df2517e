/*
 * Attaches to a device's item and creates its workspace drive. Devices that support the
 * commissioning workflow get the full drive, and all others get the limited one. Disposing the
 * provider disposes the drive after the item's own base dispose.
 */
using FenveZa.Core.Data;
using FenveZa.Devices;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Tools;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Drives
{
    public class ConnectWorkspaceDriveProvider : CTItem, IWorkspaceDriveProvider
    {
        public IWorkspaceDrive WorkspaceDrive { get; }

        public ConnectWorkspaceDriveProvider(IDevice drive)
        {
            if (DeviceServices.SupportsCommissioningWorkflow(drive))
            {
                WorkspaceDrive = new FullConnectWorkspaceDrive(drive);
            }
            else
            {
                WorkspaceDrive = new LimitedConnectWorkspaceDrive(drive);
            }
        }


        public override void Dispose()
        {
            // The drive is disposed after the item's base cleanup.
            base.Dispose();
            WorkspaceDrive?.Dispose();
        }
    }
}
