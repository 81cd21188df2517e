namespace FenveZa.Connect.Views.ProjectOverview.Drives
{
    using System.Linq;
    using ProjectOverview.Connections;
    using ProjectOverview.Enums;
    using FenveZa.Devices;
    using FenveZa.Services.Devices;
    using FenveZa.Slots;

    /// <summary>
    /// The overview for a single user slot 1, 2 or 3.
    /// </summary>
    public class UserSlotOverview : SlotOverview
    {
        internal UserSlotOverview(int slotNumber)
            : base(Extensions.StringExtensions.FormatSafely(Strings.SR.Slot_Numbered, "slot name", "Slot {0}", slotNumber))
        {
            SlotNumber = slotNumber;

            // The suffix makes the mismatch key unique per slot. For example, slot 2 appends "2",
            // so mismatches from different slots do not replace each other in MismatchSegment.
            ClassifierSegment.MismatchKey += slotNumber.ToString();
            // For example, slot 3 gives "Slot3ColumnStatuses", which is shared by every drive's
            // slot 3 column.
            StatusColumnSizeGroup = $"Slot{slotNumber}ColumnStatuses";
        }

        internal int SlotNumber { get; }

        internal override ISlot GetVisibleSlot(IDrive drive)
        {
            var slot = drive?.Slot(slotNumber: SlotNumber);

            if(slot?.SlotType == SlotType.Option)
            {
                // Option slots are not shown in the user slot overview.
                slot = null;
            }

            return IsSlotVisible(slot) ? slot : null;
        }

        internal override SlotConnection GetVisibleSlotConnection(DriveConnection driveConnection)
        {
            // When several connections share a slot number, only the first is used. None gives
            // null, which makes the slot Missing.
            var slotConnection = driveConnection.SlotConnections.FirstOrDefault(s => s.SlotNumber == SlotNumber);

            if (slotConnection?.SlotType == SlotType.Option || // See note in GetVisibleSlot.
                slotConnection?.IsVisible == false)
            {
                // Don't show the slot if it's not visible.
                slotConnection = null;
            }

            return slotConnection;
        }
    }
}
