using System;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Drives.Events
{
    /// <summary>
    /// Event Args for when an IDrive object is deleted from a project.
    /// </summary>
	public class DeviceDeletedEventArgs: EventArgs
	{
        /// <summary>
        /// The device object just removed from the project 
        /// </summary>
        public IDevice OldDevice { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDeletedEventArgs"/> class.
        /// </summary>
        public DeviceDeletedEventArgs(IDevice oldDevice)
		{
            // Holds the device after its removal, so the project may no longer list it.
            OldDevice = oldDevice;
		}
	}
}
