using System;
using FenveZa.Comms.Discovery;

namespace FenveZa.Comms.UI
{
    /// <summary>
    /// Event arguments passed for identification of a device that has been discovered or is being discovered
    /// </summary>
    public class DeviceCheckEventArgs : EventArgs
    {
        /// <summary>
        /// Initialise the event args with an ID that can be used to correlate responses to the particular device
        /// </summary>
        /// <param name="device">The device for which these arguments are being passed</param>
        public DeviceCheckEventArgs(INetworkScanDevice device)
        {
            // Device is set only here, so it stays the same for the life of the event args.
            Device = device;
        }

        /// <summary>
        /// The device for which this event refers
        /// </summary>
        public INetworkScanDevice Device { get; private set; }

        /// <summary>
        /// If set to true after the event handling function returns, the device will be ignored and not displayed in the list
        /// </summary>
        public bool Ignore { get; set; }

        /// <summary>
        /// This is the text to display while the device is being checked. If set, it will override the default message 
        /// whilst the event function is being called. This does continue to be seen after the event handler returns unless
        /// it is reset.
        /// </summary>
        public string StatusText { get; set; }
    }

}
