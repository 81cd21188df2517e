using FenveZa.Common.Utils.EndianExtensions;
using System.Text;

namespace FenveZa.Parameters.ExtensionMethods
{
    /// <summary>
    /// Readers for parameter database byte arrays. Multi-byte values are read big-endian.
    /// </summary>
    public static class ByteArrayExtensionMethods
    {
        /// <summary>
        /// Extracts a string from an array. (Based on packed enum)
        /// </summary>
        /// <param name="db">Database array.</param>
        /// <param name="offset">Byte offset.</param>
        /// <returns>string id tuple.</returns>
        public static (int value, string caption) ExtractStringId(this byte[] db, int offset)
        {
            // Copying the offset into a local means the caller's offset is not moved.
            return ExtractStringId(db, ref offset);
        }

        /// <summary>
        /// Extracts a string from an array. (Based on packed enum)
        /// </summary>
        /// <param name="db">Database array.</param>
        /// <param name="offset">Byte offset. Updated to just after value</param>
        /// <returns>string id tuple.</returns>
        public static (int value, string caption) ExtractStringId(this byte[] db, ref int offset)
        {
            // The layout is a big-endian 16-bit id, then a 1-byte length, then that many UTF-8
            // bytes. For example, id 0x0102 with length 3 moves the offset forward by 6.
            var str = string.Empty;
            var id = db.ReadUInt16(ref offset);
            var stringLength = db[offset++];
            if (stringLength > 0)
            {
                str = db.ExtractString(offset, stringLength, Encoding.UTF8);
            }

            // A zero length leaves the caption empty and moves the offset past the length byte
            // only.
            offset += stringLength;

            return (id, str);
        }

        /// <summary>
        /// Reads at tableStart plus offset and leaves no cursor to move.
        /// </summary>
        public static byte ReadByte(this byte[] db, int tableStart, int offset)
        {
            return db[tableStart + offset];
        }

        public static ushort ReadUInt16(this byte[] db, int tableStart, int offset)
        {
            return db.FromBigEndian<ushort>(tableStart + offset);
        }

        /// <summary>
        /// Reads a UInt16 value from an array (increments the offset pointer by 2)
        /// Used for reading iteratively from the database
        /// </summary>
        /// <param name="db"></param>
        /// <param name="offset">The global offset into the array of data.</param>
        /// <returns></returns>
        public static ushort ReadUInt16(this byte[] db, ref int offset)
        {
            return db.FromBigEndian<ushort>(ref offset);
        }

        /// <param name="offset">The global offset into the array of data.</param>
        public static ushort ReadUInt16(this byte[] db, int offset)
        {
            // Reads at the absolute offset without moving it.
            return db.FromBigEndian<ushort>(offset);
        }

        public static uint ReadUInt32(this byte[] db, int tableStart, int offset)
        {
            return db.FromBigEndian<uint>(tableStart + offset);
        }

        /// <summary>
        /// Reads 4 bytes big-endian and moves the offset forward by 4.
        /// </summary>
        public static uint ReadUInt32(this byte[] db, ref int offset)
        {
            return db.FromBigEndian<uint>(ref offset);
        }
        public static uint ReadUInt32(this byte[] db, int offset)
        {
            return db.FromBigEndian<uint>(offset);
        }
    }
}
