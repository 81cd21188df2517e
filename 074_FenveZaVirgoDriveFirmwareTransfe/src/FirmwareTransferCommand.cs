using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Drive.FirmwareTransfer.Strings;
using FenveZa.Virgo.Drive.FirmwareTransfer.Utilities;
using FenveZa.Virgo.ProjectActivity.Constants;

namespace FenveZa.Virgo.Drive.FirmwareTransfer
{
    /// <summary>
    /// Opens the firmware transfer for a drive. Callers find it by the name "FirmwareTransferCommand" and pass
    /// the drive (the device itself, a project tree item that wraps it, or a dictionary with the entries
    /// "drive", "control_firmware_path" and "power_firmware_path"; a path given there is preselected on the
    /// start page). Only Olympian drives are offered: the Olympian start page is the only start page there is.
    /// </summary>
    [ExportCommand]
    public class FirmwareTransferCommand : DeviceControlCommand
    {
        private const string DriveArgument = "drive";
        private const string ControlFirmwarePathArgument = "control_firmware_path";
        private const string PowerFirmwarePathArgument = "power_firmware_path";

        public FirmwareTransferCommand()
            : base(SR.FirmwareTransferCommand_Title, "FirmwareTransferCommand", typeof(DeviceControlCommand), SR.FirmwareTransferCommand_ToolTip)
        {
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            var device = GetDrive(commandContext.Parameter, out _, out _);
            return device != null && device.Type == DeviceType.Drive && DeviceUtilities.IsOlympian(device);
        }

        /// <summary>
        /// The transfer connects with the drive's own connection settings, so a drive without them cannot
        /// be updated.
        /// </summary>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            return OnIsAvailable(commandContext)
                && (GetDrive(commandContext.Parameter, out _, out _) as IConnectionSettingsProvider)?.Settings != null;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            var device = GetDrive(commandContext.Parameter, out var controlFirmwarePath, out var powerFirmwarePath);
            if (device == null)
            {
                Logger.Warn("Command context parameter is not a device");
                return;
            }

            if (!CloseDriveViews(device))
            {
                return;
            }

            var view = new FirmwareTransferView(device, controlFirmwarePath, powerFirmwarePath);
            view.ShowDialog();
        }

        private static IDevice GetDrive(object parameter, out string controlFirmwarePath, out string powerFirmwarePath)
        {
            controlFirmwarePath = null;
            powerFirmwarePath = null;

            if (parameter is IDictionary<string, object> arguments)
            {
                arguments.TryGetValue(DriveArgument, out var drive);
                arguments.TryGetValue(ControlFirmwarePathArgument, out var controlPath);
                arguments.TryGetValue(PowerFirmwarePathArgument, out var powerPath);
                controlFirmwarePath = controlPath as string;
                powerFirmwarePath = powerPath as string;
                return GetDevice(drive);
            }

            return GetDevice(parameter);
        }

        /// <summary>
        /// The views open on the drive or its option modules are closed before the transfer, once the user
        /// agrees; false when the user declines or a view stays open.
        /// </summary>
        private static bool CloseDriveViews(IDevice device)
        {
            var workspaceManager = IoC.TryGetInstance<IWorkspaceManager>(ProjectIds.WorkspaceManager);
            var views = workspaceManager?.Views
                .Where(v => Equals(v.AssociatedObject, device) || Equals((v.AssociatedObject as IOption)?.ParentDrive, device))
                .ToArray();

            if (views == null || views.Length == 0)
            {
                return true;
            }

            if (MessageDialog.YesNo(SR.CloseViews_Introduction + Environment.NewLine + SR.CloseViews_ContinueQuestion, SR.FirmwareTransfer) != MessageBoxResult.Yes)
            {
                return false;
            }

            if (!workspaceManager.CloseViews(views, ViewClosingReason.FirmwareTransfer))
            {
                MessageDialog.Warning(SR.CloseViews_NotAllClosed, SR.FirmwareTransfer);
                return false;
            }

            return true;
        }
    }
}
