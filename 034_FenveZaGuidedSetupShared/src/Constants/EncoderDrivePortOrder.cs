/*
 * Orders encoder ports from 0: the two drive ports first, then two ports for each of slots 1 to 3.
 */
namespace FenveZa.GuidedSetup.Shared.Constants
{
    public enum EncoderDrivePortOrder
    {
        DriveP1 = 0,
        DriveP2,
        Slot1P1,
        Slot1P2,
        Slot2P1,
        Slot2P2,
        Slot3P1,
        Slot3P2
    }
}
