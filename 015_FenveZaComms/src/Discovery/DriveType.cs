/*
 * Drive family of INetworkScanDrive.DriveType; an unset value reads as GT8.
 */
namespace FenveZa.Comms.Discovery
{
    public enum DriveType
    {
        GT8,
        Olympian,
    }
}
