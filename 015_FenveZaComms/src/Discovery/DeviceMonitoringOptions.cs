/*
 * Flag set of device monitoring choices; IDiscoveryService.Start defaults to NoMonitor.
 */
using System;

namespace FenveZa.Comms.Discovery
{
    [Flags]
    public enum DeviceMonitoringOptions
    {
        NoMonitor = 0,
    }
}
