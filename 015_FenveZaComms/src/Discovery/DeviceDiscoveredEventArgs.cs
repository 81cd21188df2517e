/*
 * Carries a discovered scan device to event handlers, with a validity that handlers can set and a
 * flag for whether this discovery is new.
 */
using System;

namespace FenveZa.Comms.Discovery
{
    public class DeviceDiscoveredEventArgs : EventArgs
    {
        public DeviceValidity Validity { get; set; }

        /// <summary>
        /// This and TypeName read through Device on each access, so they reflect its current state.
        /// </summary>
        public bool IsUnreachable { get { return Device.IsUnreachable; } }
        
        public INetworkScanDevice Device { get; private set; }

        public string TypeName { get { return Device.DeviceTypeName; } }

        public bool NewlyDiscovered { get; private set; }

        public DeviceDiscoveredEventArgs(INetworkScanDevice device, bool newDiscovery)
        {
            Device = device;
            NewlyDiscovered = newDiscovery;
        }
    }
}
