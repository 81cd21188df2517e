using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Slots;
using FenveZa.Virgo.ProjectActivity.Slots.Management;

namespace FenveZa.Virgo.Project.Slots.Management
{
    /// <summary>
    /// Sorts a drive's slots for the project tree, the dashboards and the slot commands. A user slot (push to pull
    /// out module) is shown and editable; an internal slot is shown when it holds a module or lists a required one,
    /// but its module cannot be changed; a disabled slot, and a slot holding a drive (an option's link back to the
    /// drive it sits in), are never shown.
    /// </summary>
    [Export(typeof(ISlotInspector))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SlotInspector : ISlotInspector
    {
        // Product ids of the built-in interfaces, as FenveZa.Devices.Products names them.
        private static readonly int[] EthernetProducts = { Products.Ethernet, Products.SiEthernet, Products.EthernetRR };
        private static readonly int[] EthercatProducts = { Products.EtherCat, Products.SiEtherCat };
        private static readonly int[] Mci210Products = { Products.MCi210, Products.MCi210V2 };
        private static readonly int[] Mci200Products = { Products.MCi200, Products.MCi200V2 };

        public bool DriveHasEmptySlots(IDevice drive)
        {
            return GetEmptySlots(drive).Any();
        }

        public bool DriveHasAssignedSlots(IDevice drive)
        {
            return GetAssignedSlots(drive).Any();
        }

        /// <summary>
        /// The editable slots with no module, the ones a module can be assigned to.
        /// </summary>
        public ISlot[] GetEmptySlots(IDevice drive)
        {
            return GetEditableSlots(drive).Where(slot => slot.Device == null).ToArray();
        }

        /// <summary>
        /// The editable slots holding a module, the ones a module can be removed from.
        /// </summary>
        public ISlot[] GetAssignedSlots(IDevice drive)
        {
            return GetEditableSlots(drive).Where(slot => slot.Device != null).ToArray();
        }

        public ISlot[] GetEditableSlots(IDevice drive)
        {
            return Slots(drive).Where(slot => IsSlotEditable(drive, slot)).ToArray();
        }

        public ISlot[] GetVisibleSlots(IDevice drive)
        {
            return Slots(drive).Where(slot => IsSlotVisible(drive, slot)).ToArray();
        }

        public ISlot GetInternalEthernetSlot(IDevice drive)
        {
            return GetInternalSlot(drive, EthernetProducts);
        }

        public ISlot GetInternalEthercatSlot(IDevice drive)
        {
            return GetInternalSlot(drive, EthercatProducts);
        }

        public ISlot GetInternalMci210Slot(IDevice drive)
        {
            return GetInternalSlot(drive, Mci210Products);
        }

        public ISlot GetInternalMci200Slot(IDevice drive)
        {
            return GetInternalSlot(drive, Mci200Products);
        }

        /// <summary>
        /// Only a user slot takes another module; the module of an internal slot is part of the drive.
        /// </summary>
        public bool IsSlotEditable(IDevice drive, ISlot slot)
        {
            return IsSlotVisible(drive, slot) && slot.SlotType == SlotType.User;
        }

        public bool IsSlotVisible(IDevice drive, ISlot slot)
        {
            if (drive == null || slot == null)
            {
                return false;
            }

            // The drive is the device itself, not a module of it.
            if (slot.Device?.Type == DeviceType.Drive)
            {
                return false;
            }

            switch (slot.SlotType)
            {
                case SlotType.User:
                    return true;
                case SlotType.Internal:
                    // An internal slot with nothing fitted and nothing required has no module behind it.
                    return slot.Device != null || slot.Required?.Any() == true;
                default:
                    return false;
            }
        }

        private static ISlot[] Slots(IDevice drive)
        {
            return drive?.Slots?.ToArray() ?? new ISlot[0];
        }

        /// <summary>
        /// The first internal slot whose module, or a module it requires, is one of the given products (a drive
        /// made from its classifier alone has its slots empty, with the required modules listed).
        /// </summary>
        private static ISlot GetInternalSlot(IDevice drive, int[] products)
        {
            return Slots(drive).FirstOrDefault(slot => slot.SlotType == SlotType.Internal
                && (Products.IsOneOf(slot.Device?.Classifier, products)
                    || slot.Required?.Any(required => Products.IsOneOf(required, products)) == true));
        }
    }
}
