/*
 * Decides which drive tree structure to build for a device. Every device is reported as supported,
 * and creation runs on the WPF application dispatcher, building a full structure for a
 * FullConnectWorkspaceDrive workspace and a hybrid one otherwise.
 */
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Connect.Views.Drive.General.DriveSetup.Drives;
using FenveZa.Devices;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Drives.Tools;
using System.ComponentModel.Composition;
using System.Windows;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop", "SA1402", Justification = "Part of a multi level file header")]
    [Export(typeof(IDriveVisualStructureCreator))]
    internal class DriveSetupVisualStructureCreator : IDriveVisualStructureCreator
    {
        /// <summary>
        /// Determines whether the specified device is supported.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns><c>true</c> if the specified device is supported; <c>false</c> otherwise.</returns>
        public bool IsSupported(IDevice device) { return true; }

        private bool IsFullSetup(IDevice device)
        {
            // A null device, or one whose workspace drive is null or of another type, fails this
            // type test and gets the hybrid structure.
            if ((device != null ? device.GetWorkspaceDrive() : null) is FullConnectWorkspaceDrive)
            {
                return true;
            }

            return false;
        }

        public IDriveVisualStructure CreateDriveVisualStructure(IDevice device)
        {
            // Invoke runs creation synchronously on the UI thread and blocks the caller until the
            // structure is returned.
            return Application.Current.Dispatcher.Invoke<IDriveVisualStructure>(() =>
            {
                return Create(device);
            });
        }

        private IDriveVisualStructure Create(IDevice device)
        {
            if (IsFullSetup(device))
            {
                return new DriveVisualStructure(device);
            }
            
            return new HybridDriveVisualStructure(device);
        }
    }
}
