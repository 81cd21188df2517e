/*
 * Runs the rename command by opening the rename dialog, owned by the application's main window.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Common.Utils;
using FenveZa.Services.Devices.Commands;
using FenveZa.Virgo.Drive.UniM;
using FenveZa.Virgo.Drive.UniM.UI;

namespace UniM_Support.DeviceCommandHandlers
{
    [ExportDeviceCommandHandler(new int[] { 0, 256 }, "RenameDriveCommand")]
    public class RenameDriveHandler : IDeviceCommandHandler
    {
        public bool CanExecute(IDevice device)
        {
            // Renaming is offered for every device; the dialog itself changes only local ones.
            return true;
        }

        public bool Execute(IDevice device)
        {
            RenameDriveDialog renameDriveDialog = new RenameDriveDialog(device) {Owner = Application.Current.MainWindow};
            // ShowDialog blocks until the window closes; a null result is treated as false.
            return renameDriveDialog.ShowDialog().GetValueOrDefault();
        }
    }
}
