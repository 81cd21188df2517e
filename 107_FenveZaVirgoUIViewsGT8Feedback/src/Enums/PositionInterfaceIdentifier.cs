/*
 * Drive and slot position interfaces numbered 0 to 9, each with a P1 and a P2.
 */
namespace FenveZa.Virgo.UI.Views.GT8.Feedback.Enums
{
    public enum PositionInterfaceIdentifier
    {
        DriveP1 = 0,
        DriveP2,
        Slot1P1,
        Slot1P2,
        Slot2P1,
        Slot2P2,
        Slot3P1,
        Slot3P2,
        Slot4P1,
        Slot4P2,
    }
}
