/*
 * Location of a part: None is -1, the drive itself is 0, and slots 1 to 3 match their numbers.
 */
namespace FenveZa.GuidedSetup.Shared.Enums
{
    public enum Slot
    {
        None = -1,
        Drive = 0,
        Slot1 = 1,
        Slot2 = 2,
        Slot3 = 3
    }
}
