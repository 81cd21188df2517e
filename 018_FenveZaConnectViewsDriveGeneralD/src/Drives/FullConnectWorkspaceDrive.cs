/*
 * The full drive setup drive registers status, parameters, auto-reset, drive-active and nameplate
 * monitors, then populates tools from IDriveSetupToolFactory. It calls Initialise last, so both
 * monitors and tools exist first.
 */
using FenveZa.Devices;
using FenveZa.Setup.Monitoring;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Monitoring;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Drives
{
    public sealed class FullConnectWorkspaceDrive : ConnectWorkspaceDrive
    {
        /// <inheritdoc />
        public FullConnectWorkspaceDrive(IDevice device) : base(device)
        {
            Monitors = new WorkspaceDeviceMonitorCollection(this)
                .WithStatusMonitor()
                .WithParametersMonitor()
                .WithAutoResetMonitor()
                .WithDriveActiveMonitor()
                .WithNameplateMonitor();
            Tools.PopulateTools<IDriveSetupToolFactory>();

            Initialise();
        }
    }
}
