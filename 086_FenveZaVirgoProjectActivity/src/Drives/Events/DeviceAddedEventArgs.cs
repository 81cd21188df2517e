using System;
using FenveZa.Devices;

namespace FenveZa.Virgo.ProjectActivity.Drives.Events
{
    /// <summary>
    /// Event Args for when an IDrive object is added to a project.
    /// </summary>
	public class DeviceAddedEventArgs: EventArgs
	{
        /// <summary>
        /// The device object just added to the project 
        /// </summary>
        public IDevice NewDevice { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceAddedEventArgs"/> class.
        /// </summary>
        public DeviceAddedEventArgs(IDevice newDevice)
		{
	        // The device is already part of the project when this event is raised.
	        NewDevice = newDevice;
		}
	}
}
