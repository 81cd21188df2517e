using System.Collections.ObjectModel;
using FenveZa.Comms.Helpers;

namespace FenveZa.Comms.Discovery
{
    /// <summary>
    /// A set of slots representing the internal slot and option modules for a device
    /// </summary>
    public class SlotCollection : ObservableCollection<INetworkScanSlot>, INetworkScanSlotCollection
    {
        /// <summary>
        /// Builds one slot for each ID from 1 to the slot count, with the ID that matches the
        /// drive's internal slot marked Internal; e.g. a count of 4 with internal slot 4 gives
        /// three Option slots and one Internal slot. A count of zero gives an empty collection.
        /// </summary>
        public SlotCollection(NetworkScanDrive drive)
        {
            // Using derivative is fine, only way of getting slot count
            var slots = DeviceDataHelper.GetDriveSlotCount(drive.CommsDiscoveredDrive.DriveType,
                                                              drive.CommsDiscoveredDrive.Derivative);

            // Go over the slots now
            for (var slotId = 1; slotId <= slots; slotId++)
            {
                var type = slotId == drive.InternalSlotId ? SlotType.Internal : SlotType.User;
                Add(new NetworkScanSlot(drive, slotId, type));
            }
        }
    }
}
