using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Describes a single mapping of a parameter to a process image offset in a cyclic link
    /// </summary>
    /// <remarks>
    /// This class cannot be inherited.
    /// </remarks>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1036:OverrideMethodsOnComparableTypes")]
    public sealed class ECMPCyclicLinkMappingItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ECMPCyclicLinkMappingItem"/> class.
        /// </summary>
        /// <remarks>
        /// Fields must be populated into this object manually
        /// </remarks>
        public ECMPCyclicLinkMappingItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ECMPCyclicLinkMappingItem"/> class.
        /// </summary>
        /// <param name="processImageOffset">The process image offset of the mapping.</param>
        /// <param name="address">The parameter address of the mapping.</param>
        /// <param name="name">The optional name of the mapping.</param>
        public ECMPCyclicLinkMappingItem(int processImageOffset, ParameterAddress address, string name = null)
        {
            ProcessImageOffset = processImageOffset;
            ParameterAddress = address;
            Name = name;
        }

        /// <summary>
        /// Gets or sets the process image offset.
        /// </summary>
        /// <value>The process image offset.</value>
        public int ProcessImageOffset { get; set; }

        /// <summary>
        /// Gets or sets the parameter's address.
        /// </summary>
        /// <value>The parameter's address.</value>
        public ParameterAddress ParameterAddress { get; set; }

        /// <summary>
        /// Gets or sets the mapping's name.
        /// </summary>
        /// <value>The mapping's name.</value>
        public string Name { get; set; }

        /// <summary>
        /// Wire layout is a one-byte offset followed by the parameter address, so offsets above 255
        /// cannot round-trip. The name is not on the wire and stays null.
        /// </summary>
        internal ECMPCyclicLinkMappingItem(byte[] data, ref int from)
        {
            ProcessImageOffset = data[from++];
            ParameterAddress = new ParameterAddress(data, ref from);
        }

        /// <summary>
        /// Truncates ProcessImageOffset to one byte, matching the decoding constructor.
        /// ParameterAddress must be set before this is called.
        /// </summary>
        internal byte[] ToBytes()
        {
            List<byte> bytes = new List<byte> { (byte)ProcessImageOffset };
            bytes.AddRange(ParameterAddress.ToBytes());
            return bytes.ToArray();
        }
    }
}
