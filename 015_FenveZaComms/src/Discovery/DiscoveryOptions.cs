/*
 * Flags for IDiscoveryService.Start; each value is a distinct bit, so they combine with OR.
 */
using System;

namespace FenveZa.Comms.Discovery
{
    [Flags]
    public enum DiscoveryOptions
    {
        Default = 0,
        UseLastResults = 1,
        KeepLastDevicesEvenIfNotFound = 2,
        IgnoreUnreachableDevices = 4,
        IncludeUnsupportedDevices = 8,
    }
}
