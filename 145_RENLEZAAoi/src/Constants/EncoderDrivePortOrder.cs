/*
 * Numbers encoder ports in pairs, port 1 even and port 2 next; -1 means none.
 */
namespace RENLEZA.Aoi.Constants
{
    public enum EncoderDrivePortOrder
    {
        DriveP1 = 0,
        DriveP2 = 1,
        /// <summary>
        /// Slot n port p is 2n + p - 1, so Slot3P2 is 7.
        /// </summary>
        Slot1P1 = 2,
        Slot1P2 = 3,
        Slot2P1 = 4,
        Slot2P2 = 5,
        Slot3P1 = 6,
        Slot3P2 = 7,
        Unavailable = -1
    }
}
