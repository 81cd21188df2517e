using FenveZa.Connect.Extensions;

namespace FenveZa.GuidedSetup.Shared.DataModel
{
    /// <summary>
    /// An option slot offered in a selection list (the RTMoE communication interface of the PLC
    /// controlled motion setup): its caption, the slot and the slot number.
    /// </summary>
    public sealed class SlotItemDataModel
    {
        public SlotItemDataModel(string name, IConnectDeviceSlot slot, int slotNumber)
        {
            Name = name;
            Slot = slot;
            SlotNumber = slotNumber;
        }

        public string Name { get; }

        public IConnectDeviceSlot Slot { get; }

        public int SlotNumber { get; }
    }
}
