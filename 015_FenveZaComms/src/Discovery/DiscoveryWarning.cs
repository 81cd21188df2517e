/*
 * Warning kind reported by INetworkScanDevice.Warning; None, zero, means no warning.
 */
namespace FenveZa.Comms.Discovery
{
    public enum DiscoveryWarning
    {
        None = 0,
        DeviceAquiringDhcp,
    }
}
