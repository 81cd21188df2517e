using System;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// The module in a slot was replaced; OldDevice or NewDevice is null for an empty slot.
    /// </summary>
    public class SlotChangedEventArgs : EventArgs
    {
        public SlotChangedEventArgs(int slotNumber, IConnectDevice oldDevice, IConnectDevice newDevice)
        {
            SlotNumber = slotNumber;
            OldDevice = oldDevice;
            NewDevice = newDevice;
        }

        public int SlotNumber { get; }

        public IConnectDevice OldDevice { get; }

        public IConnectDevice NewDevice { get; }
    }
}
