/*
 * Offers a Reset entry for drives and for some option modules. It decides availability from the
 * device type, the product classifier, or a visible reset parameter. On execution it shows a modal
 * progress dialog that runs a ResetCommandExecutor. Because the dialog constructor calls
 * ShowDialog, OnExecute blocks until the dialog closes. The telemetry action therefore spans the
 * whole reset. The optional connected-drive finder is passed to the executor, which uses it for
 * offline resets.
 */
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices.Commands.Strings;
using FenveZa.Services.Devices.Commands.UI;
using FenveZa.Setup.Telemetry;

namespace FenveZa.Services.Devices.Commands
{
    [ExportCommand]
    public class ResetDeviceCommand : DeviceControlCommand
    {
        /// <summary>
        /// Seconds the progress dialog stays open after a successful run. The dialog ticks once per
        /// second and closes when the count reaches this, so 1 closes it on the first tick.
        /// </summary>
        private const int NoSecProgressDialogOpen = 1;

        /// <summary>
        /// AllowDefault leaves this null when no finder is exported. That disables execution for
        /// offline devices in OnCanExecute.
        /// </summary>
        [Import(AllowDefault = true)]
        private System.Lazy<IConnectedDriveFinder> _connectedDriveFinder = null;
        public ResetDeviceCommand()
            : base(SR.ResetCommand_Title, "ResetDeviceCommand", typeof(DeviceControlCommand), SR.ResetCommand_ToolTip)
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/ResetDeviceCommand.png");
        }

        public override int SortIndex => 500;

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            bool ret = false;

            var dev = GetDevice(commandContext.Parameter);

            // A device without a classifier is never offered the command, whatever its type.
            if (dev?.Classifier != null)
            {
                if (dev.Type == DeviceType.Drive)
                {
                    ret = true;
                }
                else if (dev.Type == DeviceType.Option)
                {
                    // These two option classifiers are always resettable without checking any
                    // menu.
                    if (Products.IsOneOf(dev.Classifier, 65840, 65844))
                    {
                        ret = true;
                    }
                    else
                    {
                        // Other options are resettable only if the parent drive has a
                        // CommsAndOptions menu for the same slot, and that menu holds a visible
                        // ModuleReset parameter. A missing parent, menu or parameter gives false.
                        var menu = (dev as IOption)?.ParentDrive?.Menus.FirstOrDefault(m => m.Type == MenuSubType.CommsAndOptions && m.SlotNumber == dev.SlotNumber);
                        var resetParam = menu?.Parameter("ModuleReset");
                        ret = (resetParam != null) && resetParam.Visible;
                    }
                }
            }
            return ret;
        }

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            var device = GetDevice(commandContext.Parameter);
            if (device != null)
            {
                // Execution is enabled while the device itself is online, or while it is offline and a
                // connected drive finder is there to reset it through the physically connected drive.
                return device.OnlineState.Equals(OnlineState.Online) || (device.OnlineState.Equals(OnlineState.Offline) && _connectedDriveFinder != null);
            }
            return false;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            // Disposed only after the modal dialog has closed, since the dialog constructor
            // blocks.
            using (TelemetryProvider.StartChildAction("Resetting Drive", TelemetryProvider.Operations.DeviceOperationReset))
            {
                var device = GetDevice(commandContext.Parameter);
                if (device != null)
                {
                    // The dialog needs no reference kept; constructing it shows it, runs the
                    // executor once rendered, and returns when it closes.
                    new CommandInProgressDialog(device, new ResetCommandExecutor(SR.DriveResetTextCommand, commandContext, _connectedDriveFinder), GetNoSecProgressDialogOpen(commandContext));
                }
            }
        }

        /// <summary>
        /// Devices backed by a file value provider keep the dialog open for 6 seconds instead of 1.
        /// Any other device, or a null device, gets the default.
        /// </summary>
        private static int GetNoSecProgressDialogOpen(CommandContext commandContext)
        {
            var device = GetDevice(commandContext.Parameter);
            if (device != null && device.ValueProvider is IFileValueProvider)
            {
                return 6;
            }
            return NoSecProgressDialogOpen;
        }
    }
}
