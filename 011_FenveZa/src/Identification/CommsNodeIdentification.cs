using FenveZa.Devices;

namespace FenveZa.Identification
{
    /// <summary>
    /// What identification found at a node.
    /// </summary>
    public class CommsNodeIdentification
    {
        public int ProductType { get; set; }

        public int DriveDerivative { get; set; }

        /// <summary>
        /// The option ID of a control module or option (see Products.OptionId).
        /// </summary>
        public int OptionId { get; set; }

        public TargetCommsProtocol CommsProtocol { get; set; }

        public DeviceType DeviceType { get; set; }

        public IdentificationStatus IdentificationState { get; set; }

        public DatabaseVersionInfo DatabaseVersion { get; set; }

        public ulong SerialNumber { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public string Date { get; set; }

        /// <summary>
        /// The versions of the device's core and customisation databases, each packed as major in
        /// the high byte and minor in the low byte.
        /// </summary>
        public struct DatabaseVersionInfo
        {
            public ushort CoreVersion;

            public ushort CustomisationVersion;

            public uint CoreCRC;

            public uint CustomisationCRC;
        }
    }
}
