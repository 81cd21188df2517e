using System;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Drives.Events
{
    /// <summary>
    /// Represents the replacement of a device in a project when it is reloaded.
    /// </summary>
	public class DeviceReloadedEventArgs: EventArgs
	{
        /// <summary>
        /// The new device now in the current project
        /// </summary>
        public IDevice NewDevice { get; private set; }
        /// <summary>
        /// The device that was in that slot in the project prior to being replaced
        /// </summary>
        public IDevice OldDevice { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceReloadedEventArgs"/> class.
        /// </summary>
        public DeviceReloadedEventArgs(IDevice oldDevice, IDevice newDevice)
		{
	        // The constructor takes the old device first, but the properties are assigned new
	        // first; the assignment order has no effect.
	        NewDevice = newDevice;
            OldDevice = oldDevice;
        }

    }
}
