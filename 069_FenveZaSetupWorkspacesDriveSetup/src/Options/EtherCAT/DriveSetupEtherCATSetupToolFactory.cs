/*
 * Supplies the drive setup workspace's EtherCAT setup tool info for an option, and keeps the base
 * factory's GUID, parent and EtherCAT support check.
 */
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    internal class DriveSetupEtherCATSetupToolFactory : EtherCATSetupToolFactory, IDriveSetupToolFactory
    {
        #region IDriveSetupToolFactory Members

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device, FenveZa.Devices.IDevice option)
        {
            return new DriveSetupEtherCATSetupToolInfo(device, option);
        }

        #endregion
    }
}
