using System.ComponentModel.Composition;
using System.Windows;
using FenveZa.Common.Utils.General;
using FenveZa.Devices;
using FenveZa.Services.Devices.Commands;
using FenveZa.Virgo.Drive.UniM.UI;

namespace FenveZa.Virgo.Drive.UniM.DeviceCommandHandlers
{
    /// <summary>
    /// Registered only for the listed device identifiers.
    /// </summary>
    [ExportDeviceCommandHandlerAttribute(new[] { 0, 256, 768, 512 }, "DefaultDriveCommand")]
    public class DefaultDriveCommandHandler : IDeviceCommandHandler
    {
        #region Implementation of IDeviceCommandHandler

        /// <summary>
        /// Determines whether this instance can execute the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        /// 	<c>true</c> if this instance can execute the specified device; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecute(IDevice device)
        {
            return true;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        /// true when command has been executed successfully otherwise false
        /// </returns>
        public bool Execute(IDevice device)
        {
            // Returns true only when the dialog was confirmed, because ShowDialog returns a
            // nullable bool.
            DefaultDialog dialog = new DefaultDialog(device);
            dialog.Owner = Application.Current.MainWindow;
            return dialog.ShowDialog() == true;
        }

        #endregion
    }
}
