/*
 * Sort order for newly added devices; Name is zero, the enum default.
 */
namespace FenveZa.Comms.Discovery
{
    public enum NetworkScanDeviceSort
    {
        Name,
        Address,
    }
}
