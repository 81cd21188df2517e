/*
 * Discovery state of a device, held in INetworkScanDevice.DiscoveredStatus.
 */
namespace FenveZa.Comms.Discovery
{
    public enum DiscoveryStatus
    {
        Pending,
        Discovered,
        Unreachable,
    }
}
