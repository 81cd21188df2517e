/*
 * Slot overview for the drive's onboard slot, used as the fourth slot of a drive row. It takes the
 * first onboard slot from the project drive, or the first onboard slot connection from the live
 * connection. It returns null when that slot is missing or hidden.
 */
using FenveZa.Connect.Views.ProjectOverview.Connections;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Slots;

namespace FenveZa.Connect.Views.ProjectOverview.Drives
{
    public class InternalSlotOverview : SlotOverview
    {
        internal InternalSlotOverview() : base(Strings.SR.Slot_Onboard)
        {
            //Add segment initializers.
            const string onboard = "Onboard";
            // Adds the suffix to the classifier segment's mismatch key, so this slot's key differs
            // from the base key.
            this.ClassifierSegment.MismatchKey += onboard;

            //Define the column size group.
            this.StatusColumnSizeGroup = "SlotOnboardColumnStatuses";
        }

        /// <summary>
        /// Gets the first onboard slot.
        /// </summary>
        internal override ISlot GetVisibleSlot(IDrive drive)
        {
            // When the drive has no onboard slot, FirstOrDefault gives null, and that null is
            // passed to IsSlotVisible.
            var slot = drive.Slots.FirstOrDefault(s => s.SlotType == SlotType.Onboard);
            if (!this.IsSlotVisible(slot))
            {
                return null;
            }
            return slot;
        }

        /// <summary>
        /// Gets the first onboard slot connection.
        /// </summary>
        internal override SlotConnection GetVisibleSlotConnection(DriveConnection driveConnection)
        {
            var slotConnection = driveConnection.SlotConnections.FirstOrDefault(s => s.SlotType == SlotType.Onboard);
            // A missing or hidden onboard connection both return null.
            if (slotConnection == null || !slotConnection.IsVisible)
            {
                slotConnection = null;
            }
            return slotConnection;
        }
    }
}
