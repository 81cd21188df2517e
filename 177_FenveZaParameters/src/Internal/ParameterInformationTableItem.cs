/*
 * Decodes one 3-byte entry of a big-endian packed table into four bit fields and advances a shared
 * read offset, so callers can step through consecutive entries; BitSize turns the decoded size
 * group into a bit width.
 */
using FenveZa.Common.Utils.EndianExtensions;
using FenveZa.Parameters.Memory;

namespace FenveZa.Parameters.Internal
{
    ///<summary>Represents a single item in the Parameter Information Table</summary>
    internal struct ParameterInformationTableItem
    {
        public ParameterInformationTableItem(byte[] data, ref int offset)
        {
            //read 24 bits as 3 bytes
            uint v = (data.FromBigEndian<uint>(offset) >> 8);
            // Field layout is attribute location in bits 15-23, size in bits 12-14, RAM type in
            // bits 10-11 and RAM location in bits 0-9; 0x123456 decodes to 36, 3, 1 and 86.
            AttributeLocation = (ushort)((v >> 15) & 0x1FF);
            RamLocation = (ushort)(v & 0x3FF);
            RamType = (RAMType)((v >> 10) & 0x3);
            Size = (RAMGroup)((v >> 12) & 0x7);
            // The offset advances by three bytes, not four, so the next entry is read from
            // directly after this one.
            offset += 3;
        }
        public ushort AttributeLocation { get; }

        public int BitSize
        {
            get
            {
                switch (Size)
                {
                    case RAMGroup.BitControl16:
                        return 1;
                    case RAMGroup.Typical8:
                        return 8;
                    case RAMGroup.Source16:
                        return 16;
                    case RAMGroup.Type32:
                        return 32;
                    case RAMGroup.Type64:
                        return 64;
                    default:
                        // Size groups without a known width give 0.
                        return 0;
                }
            }
        }

        public ushort RamLocation { get; }

        public RAMType RamType { get; }

        public RAMGroup Size { get; }
    }
}
