/*
 * Numbers the drive itself, slots one to three and the comms slot, with -1 as None.
 */
namespace FenveZa.Virgo.Drive.FirmwareTransfer
{
    public enum SlotNumbers
    {
        None = -1,
        Drive = 0,
        Slot1 = 1,
        Slot2 = 2,
        Slot3 = 3,
        Comms = 4
    }
}
