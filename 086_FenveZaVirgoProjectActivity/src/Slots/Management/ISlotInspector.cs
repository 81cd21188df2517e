/*
 * Queries a drive's option slots: whether any are empty or assigned, arrays of empty, assigned,
 * editable or visible slots, the internal Ethernet, EtherCAT and two MCI slots, and whether a
 * single slot is editable or visible.
 */
using FenveZa.Devices;
using FenveZa.Slots;

namespace FenveZa.Virgo.ProjectActivity.Slots.Management
{
    public interface ISlotInspector
    {
        #region Methods

        bool DriveHasEmptySlots(IDevice drive);

        bool DriveHasAssignedSlots(IDevice drive);

        ISlot[] GetEmptySlots(IDevice drive);

        ISlot[] GetAssignedSlots(IDevice drive);

        ISlot[] GetEditableSlots(IDevice drive);

        ISlot[] GetVisibleSlots(IDevice drive);

        ISlot GetInternalEthernetSlot(IDevice drive);

        ISlot GetInternalEthercatSlot(IDevice drive);

        ISlot GetInternalMci210Slot(IDevice drive);

        ISlot GetInternalMci200Slot(IDevice drive);

        bool IsSlotEditable(IDevice drive, ISlot slot);

        bool IsSlotVisible(IDevice drive, ISlot slot);

        #endregion
    }
}
