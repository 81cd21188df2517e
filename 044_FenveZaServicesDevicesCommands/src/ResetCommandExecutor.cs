/*
 * Resets a device when the command runs. An online device is reset directly. An offline device is
 * reset through the drive that the connected-drive finder reports as physically connected. Each
 * offline failure case is reported through RaiseExecutionFailed, with a short reason text. The
 * in-progress dialog subscribes to ExecutionFailed and stays open when a failure occurs.
 */
using FenveZa.ActivityShell.Commands;
using System.ComponentModel.Composition;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Services.Devices.Commands.Strings;

namespace FenveZa.Services.Devices.Commands
{
    internal class ResetCommandExecutor : CommandExecutor
    {
        /// <summary>
        /// May be null when no finder was imported by the owning command; the offline path then
        /// returns without resetting or reporting anything.
        /// </summary>
        private readonly System.Lazy<IConnectedDriveFinder> _connectedDriveFinder;

        internal ResetCommandExecutor(string displayText, CommandContext context, System.Lazy<IConnectedDriveFinder> connectedDriveFinder)
            : base(displayText, SR.ResetCommand_Title, context)
        {
            _connectedDriveFinder = connectedDriveFinder;
        }

        /// <summary>
        /// The device comes from the command parameter. A null device ends the call silently.
        /// </summary>
        internal override void Execute()
        {
            var device = GetDevice(Context.Parameter);

            if (device != null)
            {
                if (device.OnlineState.Equals(OnlineState.Online))
                {
                    device.Reset();
                }
                else
                {
                    OfflineExecution(device);
                }
            }
        }

        private void OfflineExecution(IDevice device)
        {
            // Checked before touching Value, so the lazy finder is only created when an offline
            // reset is really attempted.
            if (_connectedDriveFinder == null)
            {
                return;
            }

            // The found drive is disposed when this block ends, on every return path.
            using (var connectedDrive = _connectedDriveFinder.Value.FindConnectedDrive(device))
            {
                // Drive not connected
                if (connectedDrive == null)
                {
                    RaiseExecutionFailed("Connected drive not found");
                    return;
                }

                // Only a configured connected drive can be reset; any other state is reported as
                // having no comms.
                if (connectedDrive.ConfigurationState == ConfigurationState.Configured)
                {
                    if (device.Type == DeviceType.Drive)
                    {
                        // Reset the connected drive
                        connectedDrive.Reset();
                        return;
                    }
                    else if (device.Type == DeviceType.Option)
                    {
                        // An option is located on the connected drive by the same slot number it
                        // has on the offline drive. Both the slot and the device in it must exist.
                        var slot = connectedDrive.Slot(device.SlotNumber);
                        if (slot == null)
                        {
                            RaiseExecutionFailed("Connected slot not found");
                            return;
                        }

                        if (slot.Device == null)
                        {
                            RaiseExecutionFailed("Connected option not found");
                            return;
                        }

                        // Reset the connected option
                        slot.Device.Reset();
                        return;
                    }
                }
                else
                {
                    // Reached for both drives and options whenever the connected drive is not
                    // configured.
                    RaiseExecutionFailed("No comms");
                }
            }
        }
    }
}
