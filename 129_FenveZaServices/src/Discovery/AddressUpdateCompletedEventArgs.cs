/*
 * Event data for the end of a device address update: the device's MAC address, the result and the
 * ping status.
 */
using System;
using System.Net.NetworkInformation;

namespace FenveZa.Services.Discovery
{
    public class AddressUpdateCompletedEventArgs : EventArgs
    {
        public PhysicalAddress DeviceMacAddress { get; set; }

        public AddressUpdateResult Result { get; set; }

        public IPStatus PingStatus { get; set; }
    }
}
