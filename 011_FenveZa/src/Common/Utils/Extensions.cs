/*
 * Two groups of helpers for binary frames. Crc32Extensions runs the forward CRC32 calculation over
 * a whole array or a slice and compares the result with an expected value. ByteManipulators reads
 * and writes integers, floats, doubles, length-prefixed UTF-8 strings and marshalled structs in
 * big-endian order at a cursor passed by ref, which each reader and writer except the struct
 * reader advances past the bytes it used, so consecutive calls walk a frame field by field.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Linq;

namespace FenveZa.Common.Utils
{
    public static class Crc32Extensions
    {
        public static uint Crc32(this byte[] data)
        {
            // Covers the whole array, from index 0 up to its length.
            return CRC32.Calculate(data, data.Length, CRC32.CrcDirection.Forward);
        }

        public static uint Crc32(this byte[] data, int offset, int length)
        {
            // Calculate takes an exclusive end index, so the end is offset plus length: offset 4
            // and length 10 cover indices 4 to 13.
            return CRC32.Calculate(data, offset, offset+length, CRC32.CrcDirection.Forward);
        }


        public static bool Crc32Match(this byte[] data, uint checkCrc)
        {
            uint crc = Crc32(data);
            return (crc == checkCrc);
        }

        public static bool Crc32Match(this byte[] data, int offset, int length, uint checkCrc)
        {
            uint crc = Crc32(data, offset, length);
            return (crc == checkCrc);
        }
    }

    public static class ByteManipulators
    {

        public static int FromBigEndianBytesINT8(byte[] frame, ref int from)
        {
            // The byte is reinterpreted as signed, so 0xFF reads as -1.
            return (sbyte)(frame[from++]);
        }

        public static int FromBigEndianBytesINT16(byte[] frame, ref int from)
        {
            // C# evaluates operands left to right, so the first from++ reads the high byte; the
            // short cast keeps the sign, so bytes FF FE give -2.
            return (short)((frame[from++] << 8) | frame[from++]);
        }

        public static void ToBigEndianBytesINT16(byte[] frame, ref int from, int value)
        {
            // Only the low 16 bits of value are written; higher bits are dropped.
            frame[from++] = (byte)((value >> 8) & 0xFF);
            frame[from++] = (byte)(value & 0xFF);
        }

        public static ushort FromBigEndianBytesUINT16(byte[] frame, ref int from)
        {
            return (ushort)((frame[from++] << 8) | frame[from++]);
        }


        public static void ToBigEndianBytesUINT16(byte[] frame, ref int from, ushort value)
        {
            frame[from++] = (byte)((value >> 8) & 0xFF);
            frame[from++] = (byte)(value & 0xFF);
        }

        public static int FromBigEndianBytesINT32(byte[] frame, ref int from)
        {
            // Bytes 12 34 56 78 give 0x12345678; a first byte of 0x80 or above yields a negative
            // int.
            return ((frame[from++] << 24) | (frame[from++] << 16) | (frame[from++] << 8) | frame[from++]);
        }

        public static void ToBigEndianBytesINT32(byte[] frame, ref int from, int value)
        {
            frame[from++] = (byte)((value >> 24) & 0xFF);
            frame[from++] = (byte)((value >> 16) & 0xFF);
            frame[from++] = (byte)((value >> 8) & 0xFF);
            frame[from++] = (byte)(value & 0xFF);
        }

        public static uint FromBigEndianBytesUINT32(byte[] frame, ref int from)
        {
            // The shifts are done in int and the result is cast to uint, so bytes 80 00 00 01 give
            // 0x80000001.
            return (uint)((frame[from++] << 24) | (frame[from++] << 16) | (frame[from++] << 8) | frame[from++]);
        }

        public static void ToBigEndianBytesUINT32(byte[] frame, ref int from, uint value)
        {
            frame[from++] = (byte)((value >> 24) & 0xFF);
            frame[from++] = (byte)((value >> 16) & 0xFF);
            frame[from++] = (byte)((value >> 8) & 0xFF);
            frame[from++] = (byte)(value & 0xFF);
        }

        public static float FromBigEndianBytesSINGLE(byte[] frame, ref int from)
        {
            byte[] data = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                data[i] = frame[from++];
            }
            // The frame bytes are big-endian; on a little-endian host they are reversed before
            // BitConverter reads them in host order.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(data);
            }
            return BitConverter.ToSingle(data, 0);
        }


        public static void ToBigEndianBytesSINGLE(byte[] frame, ref int from, float value)
        {
            // GetBytes gives host order; reversing on a little-endian host puts the most
            // significant byte first.
            byte[] data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(data);
            }
            foreach (byte b in data)
            {
                frame[from++] = b;
            }
        }

        public static double FromBigEndianBytesDOUBLE(byte[] frame, ref int from)
        {
            byte[] data = new byte[8];
            for (int i = 0; i < 8; i++)
            {
                data[i] = frame[from++];
            }
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(data);
            }
            return BitConverter.ToDouble(data, 0);
        }


        public static void ToBigEndianBytesDOUBLE(byte[] frame, ref int from, double value)
        {
            byte[] data = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(data);
            }
            foreach (byte b in data)
            {
                frame[from++] = b;
            }
        }

        public static string FromBigEndianBytesSTRING(byte[] frame, ref int from)
        {
            // A string is a 16-bit big-endian byte count followed by that many UTF-8 bytes; a
            // count of 0 returns an empty string and leaves the cursor just past the prefix.
            ushort length = FromBigEndianBytesUINT16(frame, ref from);
            string returnString = string.Empty;
            if (length > 0)
            {
                byte[] str = new byte[length];
                for (ushort i = 0; i < length; i++)
                {
                    str[i] = frame[from++];
                }
                returnString = new UTF8Encoding().GetString(str);
            }
            return returnString;
        }

        /// <summary>
        /// Reads a struct at from, reversing the bytes of each primitive field before marshalling.
        /// The cursor is left where it was.
        /// </summary>
        public static T FromBigEndianBytesToStruct<T>(byte[] frame, ref int from) where T : struct
        {
            // Marshal.SizeOf gives the unmanaged size, which must match the struct's layout in the
            // frame.
            int size = Marshal.SizeOf(typeof(T));
            byte[] data = new byte[size];
            // The bytes are copied out so the byte swapping does not alter the caller's frame.
            Array.Copy(frame, from, data, 0, size);
            ManipulateArrayForType(typeof(T), data, 0);
            IntPtr buff = Marshal.AllocHGlobal(size);
            Marshal.Copy(data, 0, buff, size);
            T obj = (T)Marshal.PtrToStructure(buff, typeof(T));
            // PtrToStructure has already copied the data into the managed value, so the unmanaged
            // buffer can be freed.
            Marshal.FreeHGlobal(buff);
            return obj;
        }

        /// <summary>
        /// Walks the public fields of type and reverses the bytes of each primitive field at its
        /// marshalled offset; struct fields are walked recursively at from plus their offset. Enum
        /// fields use their underlying type and string fields are skipped.
        /// </summary>
        private static void ManipulateArrayForType(Type type, byte[] data, int from)
        {
            foreach (FieldInfo fi in type.GetFields())
            {
                Type t = fi.FieldType;
                if (!fi.IsStatic && t != typeof(string))
                {
                    Int32 offset = Marshal.OffsetOf(type, fi.Name).ToInt32();
                    if (t.IsEnum)
                    {
                        t = Enum.GetUnderlyingType(t);
                    }
                    // A primitive such as int has no instance fields, which is how it is told
                    // apart from a nested struct.
                    if (t.GetFields().Where(nf => !nf.IsStatic).ToArray().Length==0)
                    {
                        Array.Reverse(data, from + offset, Marshal.SizeOf(t));
                    }
                    else
                    {
                        ManipulateArrayForType(t, data, from + offset);
                    }
                }
            }
        }

        public static void ToBigEndianBytesSTRING(byte[] frame, ref int from, string value)
        {
            // The prefix is the UTF-8 byte count, followed by the UTF-8 bytes of the text.
            byte[] bytes = new UTF8Encoding().GetBytes(value);
            // The cast to ushort keeps only the low 16 bits of the byte count.
            ToBigEndianBytesUINT16(frame, ref from, (ushort)bytes.Length);
            foreach(byte b in bytes)
            {
                frame[from++] = b;
            }
        }

        /// <summary>
        /// Swaps the four bytes, so 0x12345678 becomes 0x78563412; the mask after each shift
        /// discards bits that an arithmetic shift of a negative value brings in.
        /// </summary>
        public static int ToBigEndianInt(int value)
        {
            return (((value >> 24) & 0xff)
            | ((value >> 8) & 0xff00)
            | ((value << 8) & 0xff0000)
            | ((value & 0xff) << 24));
        }

        public static byte[] GetBigEndianBytes(ushort val)
        {
            return new byte[] { (byte)(val >> 8), (byte)(val & 0xff) };
        }

        public static byte[] GetBigEndianBytes(uint val)
        {
            return new byte[] { (byte)(val >> 24), (byte)((val >> 16) & 0xff), (byte)((val >> 8) & 0xff), (byte)(val & 0xff) };
        }

        public static byte[] GetBigEndianBytes(short[] data)
        {
            // Two bytes per element, high byte first; negative values keep their two's-complement
            // bits, so -2 gives FF FE.
            byte[] bigEndianBytes = new byte[data.Length * 2];
            int i = 0, j = 0;
            for (; i < data.Length; i++)
            {
                bigEndianBytes[j++] = (byte)(data[i] >> 8);
                bigEndianBytes[j++] = (byte)(data[i] & 0xff);
            }
            return bigEndianBytes;
        }

        public static byte[] GetBigEndianBytes(ushort[] data)
        {
            byte[] bigEndianBytes = new byte[data.Length * 2];
            int i = 0, j = 0;
            for (; i < data.Length; i++)
            {
                bigEndianBytes[j++] = (byte)(data[i] >> 8);
                bigEndianBytes[j++] = (byte)(data[i] & 0xff);
            }
            return bigEndianBytes;
        }

        public static byte[] GetBigEndianBytes(int[] data)
        {
            // Four bytes per element, most significant first.
            byte[] bigEndianBytes = new byte[data.Length * 4];
            int i = 0;
            int j = 0;
            for (; i < data.Length; i++)
            {
                bigEndianBytes[j++] = (byte)(data[i] >> 24);
                bigEndianBytes[j++] = (byte)((data[i] >> 16) & 0xff);
                bigEndianBytes[j++] = (byte)((data[i] >> 8) & 0xff);
                bigEndianBytes[j++] = (byte)(data[i] & 0xff);
            }
            return bigEndianBytes;
        }

        public static byte[] GetBigEndianBytes(uint[] data)
        {
            byte[] bigEndianBytes = new byte[data.Length * 4];
            int i = 0, j = 0;
            for (; i < data.Length; i++)
            {
                bigEndianBytes[j++] = (byte)(data[i] >> 24);
                bigEndianBytes[j++] = (byte)((data[i] >> 16) & 0xff);
                bigEndianBytes[j++] = (byte)((data[i] >> 8) & 0xff);
                bigEndianBytes[j++] = (byte)(data[i] & 0xff);
            }
            return bigEndianBytes;
        }


        public static byte[] GetBigEndianBytes(byte[] data, int start, int length)
        {
            byte[] littleBytes = null;
            // Copies length bytes from start in their existing order; returns null when fewer than
            // length bytes remain after start.
            if ((data.Length - start) >= length)
            {
                littleBytes = new byte[length];
                int count = start;
                for (int i = 0; i < length; i++)
                {
                    littleBytes[i] = data[count++];
                }
            }
            return littleBytes;
        }
    }
}
