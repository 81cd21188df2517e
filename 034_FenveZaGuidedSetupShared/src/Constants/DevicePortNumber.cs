/*
 * Numbers the device ports in order, from DriveP1 at 0 to SiP1 at 4.
 */
namespace FenveZa.GuidedSetup.Shared.Constants
{
    public enum DevicePortNumber
    {
        DriveP1 = 0,
        DriveP2 = 1,
        UniversalP1 = 2,
        UniversalP2 = 3,
        SiP1 = 4
    }
}
