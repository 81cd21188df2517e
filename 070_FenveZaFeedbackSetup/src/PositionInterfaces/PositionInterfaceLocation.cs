namespace FenveZa.FeedbackSetup.PositionInterfaces
{
    /// <summary>
    /// Where a position interface is: the slot (0 for the drive itself) and the interface number in that slot.
    /// <see cref="ParValueAsInt"/> is the value the drive's motor control feedback parameter takes for it.
    /// </summary>
    public sealed class PositionInterfaceLocation
    {
        public PositionInterfaceLocation(int slotNumber, int interfaceNumber)
        {
            SlotNumber = slotNumber;
            InterfaceNumber = interfaceNumber;
        }

        public int SlotNumber { get; }

        public int InterfaceNumber { get; }

        /// <summary>Drive P1 is 0, drive P2 is 1, an option slot's interface is the slot number plus one.</summary>
        public int ParValueAsInt => SlotNumber == 0 ? InterfaceNumber - 1 : SlotNumber + 1;

        public override bool Equals(object obj) =>
            obj is PositionInterfaceLocation other && other.SlotNumber == SlotNumber && other.InterfaceNumber == InterfaceNumber;

        public override int GetHashCode() => SlotNumber * 16 + InterfaceNumber;
    }
}
