/*
 * The limited drive has status, parameters and drive-active monitors and standalone tools. It has
 * no auto-reset monitor, so transfer job changes do nothing here.
 */
using FenveZa.Devices;
using FenveZa.Setup.Monitoring;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Monitoring;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Drives
{
    public sealed class LimitedConnectWorkspaceDrive : ConnectWorkspaceDrive
    {
        /// <inheritdoc />
        public LimitedConnectWorkspaceDrive(IDevice device) : base(device)
        {
            Monitors = new WorkspaceDeviceMonitorCollection(this).WithStatusMonitor().WithParametersMonitor().WithDriveActiveMonitor();
            Tools.PopulateTools<IStandaloneToolFactory>();

            Initialise();
        }
    }
}
