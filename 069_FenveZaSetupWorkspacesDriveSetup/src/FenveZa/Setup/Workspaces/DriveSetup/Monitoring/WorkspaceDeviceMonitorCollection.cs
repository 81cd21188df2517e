/*
 * Builds the monitor collection for a workspace drive through chained With… calls. Each call adds
 * one kind of monitor and returns the same instance, so the order of the calls sets the order in
 * which monitors are added. Most monitors dock left; the nameplate monitor docks at the bottom in
 * text-only layout. Parameter monitors come from LoadPrevious, with SetupForMode used only when
 * LoadPrevious returns false.
 */
using FenveZa.Common.Devices;
using System.Windows.Controls;
using FenveZa.Setup.Monitoring;
using FenveZa.Setup.Services.Devices.Monitors;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Monitoring
{
    public sealed class WorkspaceDeviceMonitorCollection : DeviceMonitorCollection
    {
        /// <summary>
        /// The whole drive is kept because the status and alarms monitor is built from it, while
        /// the other monitors take only Device.
        /// </summary>
        public IWorkspaceDrive WorkspaceDrive { get; }

        /// <summary>
        /// The base class receives the drive's Device, so workspaceDrive must not be null here.
        /// </summary>
        public WorkspaceDeviceMonitorCollection(IWorkspaceDrive workspaceDrive)
            : base(workspaceDrive.Device)
        {
            WorkspaceDrive = workspaceDrive;
        }

        private void AddUnderVoltageMonitor()
        {
            var underVoltageMonitor = new DriveUnderVoltageMonitor(Device);
            underVoltageMonitor.Dock = Dock.Left;

            Add(underVoltageMonitor);
        }

        private void AddDeviceStatusMonitor()
        {
            var statusMonitor = new DriveStatusAndAlarmsMonitor(WorkspaceDrive);
            statusMonitor.Dock = Dock.Left;

            Add(statusMonitor);
        }

        private void AddAutoResetMonitor()
        {
            var autoResetMonitor = new DriveAutoResetMonitor(Device);
            autoResetMonitor.Dock = Dock.Left;

            Add(autoResetMonitor);
        }

        private void AddDriveActiveMonitor()
        {
            var driveActiveMonitor = new DriveActiveMonitor(Device);
            driveActiveMonitor.Dock = Dock.Left;

            Add(driveActiveMonitor);
        }

        /// <summary>
        /// SetupForMode runs only when LoadPrevious returns false, so when previous parameters
        /// load, the mode-based setup is skipped.
        /// </summary>
        private void AddDeviceParameters()
        {
            var previousMonitors = LoadPrevious();
            if (!previousMonitors)
            {
                SetupForMode();
            }
        }

        private void AddNameplateMonitor()
        {
            var nameplateMonitor = new EncoderNameplateMonitor(Device);
            nameplateMonitor.Dock = Dock.Bottom;
            // TextOnly layout combined with bottom docking places the nameplate apart from the
            // left-docked monitors.
            nameplateMonitor.Layout = MonitorLayout.TextOnly;
            Add(nameplateMonitor);
        }

        /// <summary>
        /// Nothing checks for duplicates, so calling this twice adds a second status monitor.
        /// </summary>
        public WorkspaceDeviceMonitorCollection WithStatusMonitor()
        {
            AddDeviceStatusMonitor();
            return this;
        }

        public WorkspaceDeviceMonitorCollection WithUnderVoltageMonitor()
        {
            AddUnderVoltageMonitor();
            return this;
        }


        public WorkspaceDeviceMonitorCollection WithParametersMonitor()
        {
            AddDeviceParameters();
            return this;
        }

        public WorkspaceDeviceMonitorCollection WithAutoResetMonitor()
        {
            AddAutoResetMonitor();
            return this;
        }

        public WorkspaceDeviceMonitorCollection WithDriveActiveMonitor()
        {
            AddDriveActiveMonitor();
            return this;
        }

        public WorkspaceDeviceMonitorCollection WithNameplateMonitor()
        {
            AddNameplateMonitor();
            return this;
        }
    }
}
