/*
 * Handles the change-mode command for four drive products by showing a modal mode-change dialog.
 */
using System.Windows;
using FenveZa.Common;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.Devices.Commands;
using FenveZa.Virgo.Drive.UniM.UI;

namespace UniM_Support.DeviceCommandHandlers
{
    [ExportDeviceCommandHandler(new[] { Products.UniMDrivePc, Products.UniMDrivePcMax, Products.UniMDrivePcLite, Products.UniMDrivePcLiteMax }, "ChangeDeviceModeCommand")]
    public class ChangeModeHandler : IDeviceCommandHandler
    {
        // Always offered, whatever the device.
        public bool CanExecute(IDevice device) => true;
        public bool Execute(IDevice device)
        {
            // Owned by the main window, with mode descriptions loaded from an assembly-relative
            // resource dictionary.
            var modeChangeDialog = new ModeChangeDialog(device)
            {
                Owner = Application.Current.MainWindow,
                ModeResourceDictionary =
                    new ResourceDictionary
                    {
                        Source = PackUriHelper.CreateAssemblyRelativeUri("Resources/ModeInfoResources.xaml")
                    }
            };
            // ShowDialog returns a nullable bool, so a dialog that is cancelled or closed (false
            // or null) yields false.
            return modeChangeDialog.ShowDialog() == true;
        }
    }

}
