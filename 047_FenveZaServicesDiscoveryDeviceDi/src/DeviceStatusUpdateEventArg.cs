/*
 * Carries a device's connection state, taken from whether a monitored parameter read succeeded.
 */
using System;

namespace FenveZa.Services.Discovery.DeviceDiscoveryService
{
    public class DeviceStatusUpdateEventArg : EventArgs
    {
        public Boolean IsConnected { get; private set; }

        public DeviceStatusUpdateEventArg(Boolean isconnected)
        {
            IsConnected = isconnected;
        }
    }
}
