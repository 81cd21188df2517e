/*
 * Event data for progress during a device address update, naming the device by its MAC address.
 */
using System;
using System.Net.NetworkInformation;

namespace FenveZa.Services.Discovery
{
    public class AddressUpdateStatusChangedEventArgs : EventArgs
    {
        public PhysicalAddress DeviceMacAddress { get; set; }

        public AddressUpdateStatus Status { get; set; }
    }
}
