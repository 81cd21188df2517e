/*
 * Reads and writes 24-bit big-endian integers, most significant byte first. The readers take three
 * bytes straight from the reader's base stream, and the writer sends three single bytes through
 * the writer.
 */
using System.IO;

namespace FenveZa.Parameters.ExtensionMethods
{
    internal static class BinaryReaderExtensionMethods
    {
        public static int ReadSigned24BE(this BinaryReader reader)
        {
            byte[] buffer = new byte[3];

            reader.BaseStream.Read(buffer, 0, 3);

            // Shifting the 24-bit value left 8 and then arithmetically right 8 copies bit 23 into
            // the upper bits, so bytes FF FF FE give 0xFFFFFE00 and then -2.
            return (((((buffer[0] << 16) | (buffer[1] << 8)) | buffer[2]) << 8) >> 8);
        }

        public static uint ReadUnsigned24BE(this BinaryReader reader)
        {
            byte[] buffer = new byte[3];

            reader.BaseStream.Read(buffer, 0, 3);

            return ((((uint)buffer[0]) << 16) | (((uint)buffer[1]) << 8) | buffer[2]);
        }

        /// <summary>
        /// The masks keep only the low 24 bits of value, so any higher bits are dropped.
        /// </summary>
        public static void Write24BitBE(this BinaryWriter writer, int value)
        {
            writer.Write((byte)((value >> 16) & 0xFF));
            writer.Write((byte)((value >> 8) & 0xFF));
            writer.Write((byte)(value & 0xFF));
        }
    }
}
