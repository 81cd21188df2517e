using System.Collections.Generic;
using FenveZa.Comms.Discovery;

namespace FenveZa.Comms.DeviceData
{
    /// <summary>
    /// One fallback table entry: display name, option slot count, and internal slot ID, where -1
    /// means there is none.
    /// </summary>
    public struct DriveData
    {
        public string TypeName { get; private set; }
        public int SlotCount { get; private set; }
        public int InternalSlotId { get; private set; }

        public DriveData(string name, int slots, int internalslot) : this()
        {
            TypeName = name;
            SlotCount = slots;
            InternalSlotId = internalslot;
        }
    }

    /// <summary>
    /// Provides drive data when a full device classification cannot be made
    /// </summary>
    public class FallbackDeviceDataProvider : IDeviceDataProvider
    {
        /// <summary>
        /// Keyed by product ID shifted left 8 bits plus derivative ID, e.g. 0x0103 is product 1,
        /// derivative 3. Keys must be unique or the static initializer throws when the type loads.
        /// </summary>
        internal static Dictionary<int, DriveData> Drives { get; } = new Dictionary<int, DriveData>
        {
            { 0x0101, new DriveData("Unidrive M100", 0, -1) },
            { 0x0102, new DriveData("Unidrive M101", 0, -1) },
            { 0x0103, new DriveData("Unidrive M200", 1, -1) },
            { 0x0104, new DriveData("Unidrive M201", 1, -1) },
            { 0x0105, new DriveData("Unidrive M300", 1, -1) },
            { 0x0106, new DriveData("Unidrive M400", 1, -1) },
            { 0x0005, new DriveData("Unidrive M600", 3, -1) },
            { 0x0001, new DriveData("Unidrive M700", 4, 4) },
            { 0x0002, new DriveData("Unidrive M701", 3, -1) },
            { 0x0003, new DriveData("Unidrive M702", 4, 4) },
            { 0x001F, new DriveData("Unidrive M708", 4, 4) },
            { 0x0020, new DriveData("Unidrive M709", 3, -1) },
            { 0x0018, new DriveData("Unidrive M880", 4, 4) },
            { 0x0019, new DriveData("Unidrive M881", 3, -1) },
            { 0x001A, new DriveData("Unidrive M882", 4, 4) },
            { 0x001B, new DriveData("Unidrive M888", 4, 4) },
            { 0x001C, new DriveData("Unidrive M889", 3, -1) },
            { 0x0011, new DriveData("Digitax M750", 3, 3) },
            { 0x0010, new DriveData("Digitax M751", 2, -1) },
            { 0x000F, new DriveData("Digitax M753", 3, 3) },
            { 0x0012, new DriveData("Digitax M754", 3, 3) },
            { 0x0013, new DriveData("Digitax M750S", 3, 3) },
            { 0x0014, new DriveData("Digitax M751S", 2, -1) },
            { 0x0015, new DriveData("Digitax M753S", 3, 3) },
            { 0x0016, new DriveData("Digitax M754S", 3, 3) },
            { 0x0201, new DriveData("Commander S100", 0, -1) },
            { 0x0108, new DriveData("Commander C200", 1, -1) },
            { 0x0109, new DriveData("Commander C300", 1, -1) },
            { 0x010B, new DriveData("Commander ID300", 1, -1) },
            { 0x010A, new DriveData("Commander ID302", 1, -1) },
            { 0x0300, new DriveData("Commander C300PM", 1, -1) },
            { 0x0115, new DriveData("KBG2", 1, -1) },
            { 0x0116, new DriveData("KBG3", 1, -1) },
            { 0x0107, new DriveData("Unidrive HS30", 1, -1) },
            { 0x000C, new DriveData("Unidrive HS70", 4, -1) },
            { 0x000D, new DriveData("Unidrive HS71", 3, -1) },
            { 0x000E, new DriveData("Unidrive HS72", 4, -1) },
            { 0x0007, new DriveData("LANTERIX100", 1, -1) },
            { 0x0008, new DriveData("Elevator E200", 3, -1) },
            { 0x0009, new DriveData("Elevator E300", 3, -1) },
            { 0x0046, new DriveData("Fusion G5", 3, -1) },
            { 0x000A, new DriveData("HVAC Drive H300", 3, -1) },
            { 0x000B, new DriveData("Powerdrive F300", 3, -1) },
            { 0x0017, new DriveData("Pump Drive F600", 3, -1) },
            { 0x0032, new DriveData("EVC1080B-J1-24", 3, -1) },
            { 0x0033, new DriveData("EVC1080B-K1-24", 3, -1) },
            { 0x0034, new DriveData("EVC1080B-L1-24", 3, -1) },
            { 0x0035, new DriveData("EVC1110B-K1-24", 3, -1) },
            { 0x0036, new DriveData("EVC1110B-K2-24", 3, -1) },
            { 0x0037, new DriveData("EVC1110B-K1-24", 3, -1) },
            { 0x0038, new DriveData("EVC1110B-L1-24", 3, -1) },
            { 0x0039, new DriveData("EVC1150B-J1-14", 3, -1) },
            { 0x003A, new DriveData("EVC1185B-K1-14", 3, -1) },
            { 0x003B, new DriveData("EVC1150B-K1-14", 3, -1) },
            { 0x003C, new DriveData("EVC1150B-L1-14", 3, -1) },
            { 0x003D, new DriveData("EVC1150B-J1-24", 3, -1) },
            { 0x003E, new DriveData("EVC1150B-K2-24", 3, -1) },
            { 0x003F, new DriveData("EVC1150B-K1-24", 3, -1) },
            { 0x0040, new DriveData("EVC1150B-L1-24", 3, -1) },
            { 0x0041, new DriveData("EVC1185B-J1-24", 3, -1) },
            { 0x0042, new DriveData("EVC1185B-K2-24", 3, -1) },
            { 0x0043, new DriveData("EVC1185B-K1-24", 3, -1) },
            { 0x0044, new DriveData("EVC1185B-L1-24", 3, -1) },
        };

        private const int NoInternalSlot = -1;

        /// <summary>
        /// Return a generic type name 
        /// </summary>
        /// <param name="productId">The product ID of a drive (CommsDiscoveredDevice.ProductId)</param>
        /// <param name="derivativeId">The derivative ID of the drive (CommsDiscoveredDevice.Derivative)</param>
        /// <returns>The type name for the product type</returns>
        public string GetDriveTypeName(int productId, int derivativeId)
        {
            // The key only matches the table when the derivative fits in 8 bits; e.g. product 1
            // and derivative 5 give 0x0105.
            var key = (productId << 8) + derivativeId;

            DriveData data;
            // Drives not in the table still get a name built from both IDs, so this never returns
            // null.
            if (!Drives.TryGetValue(key, out data))
                return $"Product {productId} Derivative {derivativeId}";

            return data.TypeName;
        }

        /// <summary>
        /// Return the type name of an option
        /// </summary>
        /// <param name="slotid">The slot the option is in</param>
        /// <param name="optionId">The ID of the option</param>
        /// <returns>The type name of the option</returns>
        public string GetOptionTypeName(int slotid, int optionId)
        {
            // The slot ID is not used; the name depends only on the option ID, and unknown IDs
            // fall back to "Option n".
            switch (optionId)
            {
                case 105:
                    return "SI-Encoder";
                case 106:
                    return "SI-Universal Encoder";
                case 107:
                    return "SI-SLM";
                case 209:
                    return "SI-I/O";
                case 212:
                    return "SI-I/O";
                case 304:
                    return "SI-Applications";
                case 308:
                    return "SI-DCP";
                case 310:
                    return "MCi210";
                case 311:
                    return "MCi200";
                case 312:
                    return "MCi";
                case 404:
                    return "SI-Interbus 500K";
                case 414:
                    return "SI-Interbus 2M";
                case 430:
                    return "Ethernet";
                case 431:
                    return "SI-EtherCAT";
                case 432:
                    return "SI-PROFINET RT";
                case 433:
                    return "SI-Ethernet";
                case 434:
                    return "SI-PROFINET";
                case 435:
                    return "EtherCAT";
                case 436:
                    return "SI-Powerlink";
                case 437:
                    return "Ethernet";
                case 443:
                    return "SI-PROFIBUS";
                case 447:
                    return "SI-DeviceNet";
                case 448:
                    return "SI-CANopen";
                case 502:
                    return "MiS210";
                case 503:
                    return "MiS250";
                default:
                    return $"Option {optionId}";
            }
        }

        /// <summary>
        /// Return number of slots for this drive, but only if it has table support (see above)
        /// </summary>
        /// <param name="productId">The product ID of a drive (CommsDiscoveredDevice.ProductId)</param>
        /// <param name="derivativeId">The derivative ID of the drive (CommsDiscoveredDevice.Derivative)</param>
        /// <returns>the number of option module slots or null if unknown</returns>
        public int? GetDriveSlotCount(int productId, int derivativeId)
        {
            // The same key as GetDriveTypeName; any change to how the key is built must be made in
            // all three lookups.
            var key = (productId << 8) + derivativeId;

            DriveData data;
            // Null means the drive is unknown, which is not the same as a known drive with zero
            // slots.
            if (!Drives.TryGetValue(key, out data))
                return null;

            return data.SlotCount;
        }

        /// <summary>
        /// Return the id of the internal slot, if it cannot be determined, return null. This is required for slot IDs
        /// if the device was discovered using classic (unicast) protocol.
        /// </summary>
        /// <param name="productId">The product ID of a drive (CommsDiscoveredDevice.ProductId)</param>
        /// <param name="derivativeId">The derivative ID of the drive (CommsDiscoveredDevice.Derivative)</param>
        /// <returns>The slot of the internal drive. If the information is not known, return null</returns>
        public int? GetInternalSlotId(int productId, int derivativeId)
        {
            var key = (productId << 8) + derivativeId;

            DriveData data;
            if (!Drives.TryGetValue(key, out data))
                return null;

            // Returns -1 for known drives without an internal slot, and null only for unknown
            // drives.
            return data.InternalSlotId;
        }
    }
}
