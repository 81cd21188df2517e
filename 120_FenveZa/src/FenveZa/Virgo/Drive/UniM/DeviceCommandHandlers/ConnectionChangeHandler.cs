using System.ComponentModel.Composition;
using System.Windows;
using FenveZa.Common.Utils.General;
using FenveZa.Devices;
using FenveZa.Services.Devices.Commands;
using FenveZa.Virgo.Drive.UniM.UI.ConnectionChange.Views;

namespace FenveZa.Virgo.Drive.UniM.DeviceCommandHandlers
{
    /// <summary>
    /// Registered only for the listed device identifiers.
    /// </summary>
    [ExportDeviceCommandHandlerAttribute(new[] { 65966, 65846, 65848, 65849, 65851 }, "ConnectionChangeCommand")]
    public class ConnectionChangeHandler : IDeviceCommandHandler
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
        /// Executes the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        /// <see langword="true"/> if the dialog was confirmed; otherwise, <see langword="false"/>.
        /// </returns>
        public bool Execute(IDevice device)
        {
            // The dialog is owned by the main window so that it stays in front and is modal to the
            // main window.
            var dialog = new ConnectionChangeDialog(device);
            dialog.Owner = Application.Current.MainWindow;
            return dialog.ShowDialog() == true;
        }

        #endregion
    }
}
