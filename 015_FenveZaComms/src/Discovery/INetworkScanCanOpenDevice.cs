using FenveZa.CommsServer;
using System;
using System.ComponentModel;

namespace FenveZa.Comms.Discovery
{
    /// <summary>
    /// The representation of a discovered CANopen device on to which a CANopen drive is connected
    /// </summary>
    /// <remarks>
    /// This data is NOT read from the device itself. However if the discovery is activated in 
    /// MonitorAndConfigureAddress the default device address will be written to the auto configuration object and the information reuqested at devicediscovered event
    /// </remarks>
    public interface INetworkScanCanOpenDevice : INetworkScanDevice, INotifyPropertyChanged, IComparable
    {
        /// <summary>
        /// This gives access to the raw underlying CANopen discovery record, in the same way that
        /// CommsDiscoveredNode does for the base device.
        /// </summary>
        DiscoveredCANOpenDevice CommsDiscoveredCANOpenDevice { get; }
    }
}
