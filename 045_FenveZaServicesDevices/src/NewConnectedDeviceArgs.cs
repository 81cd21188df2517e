using System;
using FenveZa.Devices;

namespace FenveZa.Services.Devices
{
    /// <summary>
    /// Event args which provide <see cref="ConnectedDeviceCommand"/> with information about a new
    /// connected device to allow correct addressing.
    /// </summary>
    public class NewConnectedDeviceArgs : EventArgs
    {
        /// <summary>
        /// Initialses a new instance of the <see cref="NewConnectedDeviceArgs"/> class.
        /// </summary>
        /// <param name="parentDevice">The parent (control) device.</param>
        /// <param name="connectedDevice">The connected device.</param>
        public NewConnectedDeviceArgs(IDevice parentDevice, IDevice connectedDevice)
        {
            // Either argument may be null; no check is made.
            ConnectedDevice = connectedDevice;
            ParentDevice = parentDevice;
        }

        /// <summary>
        /// Gets the new connected (secondary) drive.
        /// </summary>
        public IDevice ConnectedDevice { get; private set; }

        /// <summary>
        /// Gets the parent (control) drive.
        /// </summary>
        public IDevice ParentDevice { get; private set; }
    }
}
