using FenveZa.Parameters.ExtensionMethods;

namespace FenveZa.Parameters.Internal
{
    /// <summary>
    /// The header at the start of a parameter database binary. Multi-byte values are big-endian:
    /// <code>
    ///  0 ushort Size: end of the data the CRC covers (the CRC runs from byte 6 to Size)
    ///  2 uint   Crc
    ///  6 byte   Version
    ///  7 byte   TargetProductType
    ///  8 byte   flags: bit 0 16-bit string indexes, bit 1 parameter arrays, bit 2 parameter handlers
    ///  9 byte   FirstMenu          10 byte LastMenu
    /// 11 byte   NumberOfModes      12 byte NumberOfVoltageRatings
    /// 13 byte   OptionSlots        14 byte OptionCategories
    /// 16 ushort StartOfMenuTypeDetectionTable, StartOfDefaultDifferencesBlock, FormatTableOffset,
    ///           StringPointerOffset, StringTableOffset, OptionModuleMaskTable, OptionDefaultDiffTable
    /// 30 ushort attribute table offsets for 1, 2, 4 and 8 byte values
    /// </code>
    /// </summary>
    internal class DatabaseHeader
    {
        public const int Length = 38;

        private ushort[] _attributeTableOffsets;

        public uint Size { get; private set; }

        public uint Crc { get; private set; }

        public int Version { get; private set; }

        public int TargetProductType { get; private set; }

        public bool StringParameters16BitAllowed { get; private set; }

        public bool ArraysOfParametersAllowed { get; private set; }

        public bool ParameterHandlersAllowed { get; private set; }

        public int FirstMenu { get; private set; }

        public int LastMenu { get; private set; }

        public int NumberOfModes { get; private set; }

        public int NumberOfVoltageRatings { get; private set; }

        public int OptionSlots { get; private set; }

        public int OptionCategories { get; private set; }

        public ushort StartOfMenuTypeDetectionTable { get; private set; }

        public ushort StartOfDefaultDifferencesBlock { get; private set; }

        public ushort FormatTableOffset { get; private set; }

        public ushort StringPointerOffset { get; private set; }

        public ushort StringTableOffset { get; private set; }

        public ushort OptionModuleMaskTable { get; private set; }

        public ushort OptionDefaultDiffTable { get; private set; }

        public static DatabaseHeader FromBytes(byte[] database)
        {
            int offset = 0;
            var header = new DatabaseHeader
            {
                Size = database.ReadUInt16(ref offset),
                Crc = database.ReadUInt32(ref offset),
                Version = database[offset++],
                TargetProductType = database[offset++]
            };

            byte flags = database[offset++];
            header.StringParameters16BitAllowed = (flags & 1) != 0;
            header.ArraysOfParametersAllowed = (flags & 2) != 0;
            header.ParameterHandlersAllowed = (flags & 4) != 0;
            header.FirstMenu = database[offset++];
            header.LastMenu = database[offset++];
            header.NumberOfModes = database[offset++];
            header.NumberOfVoltageRatings = database[offset++];
            header.OptionSlots = database[offset++];
            header.OptionCategories = database[offset++];
            offset++;
            header.StartOfMenuTypeDetectionTable = database.ReadUInt16(ref offset);
            header.StartOfDefaultDifferencesBlock = database.ReadUInt16(ref offset);
            header.FormatTableOffset = database.ReadUInt16(ref offset);
            header.StringPointerOffset = database.ReadUInt16(ref offset);
            header.StringTableOffset = database.ReadUInt16(ref offset);
            header.OptionModuleMaskTable = database.ReadUInt16(ref offset);
            header.OptionDefaultDiffTable = database.ReadUInt16(ref offset);
            header._attributeTableOffsets = new ushort[4];
            for (int i = 0; i < 4; i++)
            {
                header._attributeTableOffsets[i] = database.ReadUInt16(ref offset);
            }

            return header;
        }

        /// <summary>
        /// The offset of the attribute table for values of the given size in bytes (1, 2, 4 or 8),
        /// or 0 when there is none.
        /// </summary>
        public ushort GetAttributeTableOffset(int size)
        {
            switch (size)
            {
                case 1: return _attributeTableOffsets[0];
                case 2: return _attributeTableOffsets[1];
                case 4: return _attributeTableOffsets[2];
                case 8: return _attributeTableOffsets[3];
                default: return 0;
            }
        }
    }
}
