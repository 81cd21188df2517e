/*
 * Lets any device find its workspace drive through the IWorkspaceDriveLocator registered in the
 * setup core, which is looked up again on every call.
 */
using SetupCore = FenveZa.Setup.Core;
using FenveZa.Setup.Tools;
using FenveZa.Devices;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup
{
    internal static class DeviceEx
    {
        internal static IWorkspaceDrive GetWorkspaceDrive(this IDevice device)
        {
            return SetupCore.SystemInstances.GetRequiredInstance<IWorkspaceDriveLocator>().GetWorkspaceDrive(device);
        }
    }
}
