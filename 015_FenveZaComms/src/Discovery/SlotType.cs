/*
 * Slot kind reported by INetworkScanSlot.SlotType: a user slot or an internal slot.
 */
namespace FenveZa.Comms.Discovery
{
    public enum SlotType
    {
        User,
        Internal
    }
}
