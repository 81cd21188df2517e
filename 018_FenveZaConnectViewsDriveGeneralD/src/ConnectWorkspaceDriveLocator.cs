/*
 * Finds the workspace drive for a device. An option is resolved through its parent drive, again
 * via the registered locator. A CTItem is resolved through a child IWorkspaceDriveProvider. Any
 * other device yields null.
 */
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Setup.Tools;


namespace FenveZa.Connect.Views.Drive.General.DriveSetup
{
    internal class ConnectWorkspaceDriveLocator : IWorkspaceDriveLocator
    {
        public IWorkspaceDrive GetWorkspaceDrive(IDevice device)
        {
            if (device is IOption option)
            {
                return option.ParentDrive.GetWorkspaceDrive();
            }
            if (device is CTItem item)
            {
                return item.GetChild<IWorkspaceDriveProvider>()?.WorkspaceDrive;
            }
            return null;
        }
    }
}
