using System.Linq;
using FenveZa.Connect.Views.ProjectOverview.Connections;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Slots;
using FenveZa.Connect.Views.ProjectOverview.Strings;

namespace FenveZa.Connect.Views.ProjectOverview.Drives
{
    /// <summary>
    /// Overview class to represent a visible drive slot
    /// </summary>
    public class InternalSlotOverview : SlotOverview
    {
        #region constructors

        /// <summary>
        /// Constructor to build a slot overview
        /// </summary>
        internal InternalSlotOverview()
            : base(SR.Slot_Onboard)
        {
            // This suffix is added to the classifier segment's mismatch key, so the onboard slot's
            // mismatches can be told apart from the user slots'.
            string mismatchKey = "Onboard";

            // Update the mismatch key of the classifier segment to let the SlotOverview know how to match mismatches to the right slots
            ClassifierSegment.MismatchKey += mismatchKey;
            StatusColumnSizeGroup = "SlotOnboardColumnStatuses";
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Gets the visible slot.
        /// </summary>
        /// <param name="drive">The drive.</param>
        /// <returns>The visible slot, otherwise <c>null</c> if it cannot be found.</returns>
        internal override ISlot GetVisibleSlot(IDrive drive)
        {
            // The onboard slot is only visible when not displaying onboard program
            ISlot slot = drive.Slots.FirstOrDefault(s => s.SlotType == SlotType.Internal);

            // Only the first internal slot is used; if none exists, IsSlotVisible is given null.
            if (!IsSlotVisible(slot))
            {
                return null;
            }

            return slot;
        }

        /// <summary>
        /// Gets the visible slot connection.
        /// </summary>
        /// <param name="driveConnection">The drive connection.</param>
        /// <returns>
        /// The visible slot connection, otherwise <c>null</c> if it cannot be found.
        /// </returns>
        internal override SlotConnection GetVisibleSlotConnection(DriveConnection driveConnection)
        {
            // The onboard slot should only be made visible when the onboard program is not running
            SlotConnection slotConnection = driveConnection.SlotConnections.FirstOrDefault(s => s.SlotType == SlotType.Internal);
            // A missing connection and an invisible one are treated the same way, and both return
            // null.
            if (slotConnection == null || !slotConnection.IsVisible)
            {
                slotConnection = null;
            }
            return slotConnection;
        }

        #endregion
    }
}
