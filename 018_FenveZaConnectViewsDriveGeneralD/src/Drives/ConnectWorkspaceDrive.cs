/*
 * Base workspace drive for drive setup. This constructor creates the tool collection and
 * subscribes to file-path and transfer events. Subclass constructors then add monitors, populate
 * tools and call Initialise. While a transfer targets the drive or a device in one of its slots,
 * the auto-reset monitor is paused, and it resumes when that transfer ends. Tools open either as
 * views in the project workspace or in the shared drive setup panel. Dispose removes both event
 * subscriptions before the base is disposed.
 */
using System;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Setup.Monitoring;
using FenveZa.Setup.Services.Devices.Monitors;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Drives;
using FenveZa.Setup.Workspaces.DriveSetup.Tools;
using static FenveZa.Setup.Core;
using FenveZa.Transfers;
using FenveZa.Virgo.ProjectActivity.Workspace;
using DriveSetupPanel = FenveZa.Connect.Views.Drive.General.DriveSetup.Panels.DriveSetupPanel;
using FenveZa.Slots;
using FenveZa.Core.Data;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Drives
{
    /// <summary> The Drive Setup workspace drive implementation </summary>
    public abstract class ConnectWorkspaceDrive : WorkspaceDrive
    {
        /// <summary>
        /// This is null unless the device is a CTItem, and it follows the item's file path.
        /// </summary>
        public override string DeviceDataFolder => DriveItem?.FilePath;
        /// <summary>
        /// Each drive resolves its panel from IoC when it is created, and OpenTool and CloseTool
        /// use that panel.
        /// </summary>
        private readonly DriveSetupPanel _panel = IoC.GetInstance<DriveSetupPanel>();

        private static IProjectWorkspace ProjectWorkspace => IoC.GetInstance<IProjectWorkspace>();
        private static ITransferManager TransferManager => IoC.GetInstance<ITransferManager>();
        private CTItem DriveItem => Device as CTItem;

        /// <summary>
        /// This is looked up on every read, and it is null when the monitors include no auto-reset
        /// monitor.
        /// </summary>
        private DriveAutoResetMonitor ResetMonitor => Monitors.OfType<DriveAutoResetMonitor>().FirstOrDefault();
        protected ConnectWorkspaceDrive(IDevice device) : base(device)
        {
            Tools = new ToolCollection(this);

            if (DriveItem != null)
            {
                // A change to the item's path is re-raised as a change to DeviceDataFolder, so
                // bindings refresh.
                DriveItem.FilePathChanged += OnDriveItemFilePathChanged;
            }

            TransferManager.ActiveJobChanged += OnTransferManagerJobChanged;
        }

        private void OnDriveItemFilePathChanged(object sender, FilePathChangedEventArgs args)
        {
            OnPropertyChanged(nameof(DeviceDataFolder));
        }

        private void OnTransferManagerJobChanged(object sender, TransferJobChangedEventArgs e)
        {
            // Nothing happens while the device is offline or has no auto-reset monitor.
            if (ResetMonitor != null && Device.OnlineState == OnlineState.Online)
            {
                // Stopping is checked before starting. When one job on this drive replaces
                // another, monitoring is stopped and then started again, so it ends up running.
                if (e.NewJob != null && IsDriveOrFittedOption(Device, e.NewJob.Device))
                    ResetMonitor.StopMonitoring();
                if (e.OldJob != null && IsDriveOrFittedOption(Device, e.OldJob.Device))
                    ResetMonitor.StartMonitoring();
            }
        }

        /// <summary>
        /// Devices are compared by reference, and only the drive itself and its direct slot devices
        /// match.
        /// </summary>
        private static bool IsDriveOrFittedOption(IDevice device, IDevice queryDevice)
        {
            if (device == queryDevice) 
                return true;

                foreach (var slot in device.Slots)
                {
                    if (slot.Device == queryDevice)
                        return true;
                }

            return false;
        }

        /// <inheritdoc />
        public override bool OpenTool(IToolInfo toolInfo)
        {
            // Without view info the tool is not opened and the method returns false.
            var viewInfo = ViewReplacementFactory.Instance.GetViewInfo(toolInfo);
            if (viewInfo != null)
            {
                switch (toolInfo.ToolLocation)
                {
                    case ToolLocation.Workspace:
                        // A failed workspace open is only logged, and the method still returns
                        // true.
                        if (!ProjectWorkspace.OpenView(viewInfo, toolInfo.Context))
                        {
                            Logger.Error($"Failed to open tool {toolInfo.Header}");
                        }
                        break;
                    case ToolLocation.Panel:
                        _panel.SetToolInfo(toolInfo);
                        break;
                    case ToolLocation.None:
                        break;
                    default:
                        // Any location outside the three handled ones throws.
                        throw new ArgumentOutOfRangeException();
                }

                return true;
            }

            return false;
        }

        /// <inheritdoc />
        public override bool CloseTool(IToolInfo toolInfo)
        {
            switch (toolInfo.ToolLocation)
            {
                case ToolLocation.Workspace:
                    // The view is found by the reference of its active tool, and the first drive
                    // setup view whose ActiveTool is this same instance is closed.
                    var driveSetupVM = ProjectWorkspace.Views.OfType<ViewModels.DriveSetupViewModel>().FirstOrDefault(v => ReferenceEquals(v.ActiveTool, toolInfo));
                    return driveSetupVM != null && ProjectWorkspace.CloseView(driveSetupVM.UniqueId);
                case ToolLocation.Panel:
                    // Clearing the panel still returns false, and only a closed workspace view
                    // returns true.
                    _panel.SetToolInfo(null);
                    break;
                case ToolLocation.None:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return false;
        }

        /// <inheritdoc />
        public override bool Default()
        {
            // The defaulted event is raised only when the base reports success.
            if (base.Default())
            {
                RaiseDefaultedEvent();
                return true;
            }
            return false;
        }

        public override void Dispose()
        {
            // Without this, the transfer manager's event would keep a reference to this drive and
            // call its handler after disposal.
            TransferManager.ActiveJobChanged -= OnTransferManagerJobChanged;
            // Removed before the base clears Device, while DriveItem still resolves.
            if (DriveItem != null)
            {
                DriveItem.FilePathChanged -= OnDriveItemFilePathChanged;
            }
            base.Dispose();
        }
    }
}
