namespace FenveZa.Common.Utils.EndianExtensions
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Orders bytes by shifting, most significant byte first, so the result does not depend on the
    /// host's byte order.
    /// </summary>
    public static class BigEndianExtensions
    {
        /// <summary>
        /// T picks the width and the value is truncated to it. For example,
        /// ToBigEndian&lt;ushort&gt;(0x12345) gives {0x23, 0x45}. Any other T returns null, while
        /// the in-place overload throws instead.
        /// </summary>
        public static byte[] ToBigEndian<T>(this int value)
        {
            switch (Type.GetTypeCode(typeof(T)))
            {
                case TypeCode.Byte:
                case TypeCode.Char:
                case TypeCode.Boolean:
                    // Char and Boolean keep only the low byte of the value.
                    return new[] { (byte)value };
                case TypeCode.UInt16:
                    return ((ushort)value).ToBigEndian();
                case TypeCode.Int16:
                    return ((short)value).ToBigEndian();
                case TypeCode.UInt32:
                    return ((uint)value).ToBigEndian();
                case TypeCode.Int32:
                    return value.ToBigEndian();
            }
            return null;
        }

        /// <summary>
        /// Same width selection as above, written into array at offset. The caller must leave room
        /// for that many bytes.
        /// </summary>
        public static void ToBigEndian<T>(this int value, byte[] array, int offset)
        {
            switch (Type.GetTypeCode(typeof(T)))
            {
                case TypeCode.Byte:
                case TypeCode.Char:
                case TypeCode.Boolean:
                    array[offset] = (byte)value;
                    break;
                case TypeCode.UInt16:
                    ((ushort)value).ToBigEndian(array, offset);
                    break;
                case TypeCode.Int16:
                    ((short)value).ToBigEndian(array, offset);
                    break;
                case TypeCode.UInt32:
                    ((uint)value).ToBigEndian(array, offset);
                    break;
                case TypeCode.Int32:
                    value.ToBigEndian(array, offset);
                    break;
                default:
                    throw new NotSupportedException("Type is not supported");
            }
        }

        /// <summary>
        /// Only the low 8 bits of the character are kept.
        /// </summary>
        public static byte[] ToBigEndian(this char val)
        {
            return new[] { (byte)val };
        }

        public static byte[] ToBigEndian(this short val)
        {
            // For example, 0x1234 gives {0x12, 0x34}. For negative values the shift still leaves
            // the correct high byte after the cast, so -2 gives {0xFF, 0xFE}.
            return new[] { (byte)(val >> 8), (byte)(val & 0xFF) };
        }

        public static void ToBigEndian(this short val, byte[] array, int offset)
        {
            array[offset] = (byte)(val >> 8);
            array[offset + 1] = (byte)(val & 0xFF);
        }

        public static byte[] ToBigEndian(this ushort val)
        {
            return new[] { (byte)(val >> 8), (byte)(val & 0xFF) };
        }

        public static void ToBigEndian(this ushort val, byte[] array, int offset)
        {
            array[offset] = (byte)(val >> 8);
            array[offset + 1] = (byte)(val & 0xFF);
        }

        public static byte[] ToBigEndian(this uint val)
        {
            // For example, 0x12345678 gives {0x12, 0x34, 0x56, 0x78}.
            return new[] { (byte)(val >> 24), (byte)((val >> 16) & 0xFF), (byte)((val >> 8) & 0xFF), (byte)(val & 0xFF) };
        }

        public static void ToBigEndian(this uint val, byte[] array, int offset)
        {
            // offset is a value parameter, so these increments do not move the caller's position.
            array[offset++] = (byte)(val >> 24);
            array[offset++] = (byte)((val >> 16) & 0xFF);
            array[offset++] = (byte)((val >> 8) & 0xFF);
            array[offset] = (byte)(val & 0xFF);
        }

        public static byte[] ToBigEndian(this int val)
        {
            return new[] { (byte)(val >> 24), (byte)((val >> 16) & 0xFF), (byte)((val >> 8) & 0xFF), (byte)(val & 0xFF) };
        }

        public static void ToBigEndian(this int val, byte[] array, int offset)
        {
            array[offset++] = (byte)(val >> 24);
            array[offset++] = (byte)((val >> 16) & 0xFF);
            array[offset++] = (byte)((val >> 8) & 0xFF);
            array[offset] = (byte)(val & 0xFF);
        }

        public static byte[] ToBigEndian(this long val)
        {
            return new[] { (byte)(val >> 56), (byte)((val >> 48) & 0xFF), (byte)((val >> 40) & 0xFF), (byte)((val >> 32) & 0xFF), (byte)((val >> 24) & 0xFF), (byte)((val >> 16) & 0xFF), (byte)((val >> 8) & 0xFF), (byte)(val & 0xFF) };
        }

        public static void ToBigEndian(this ulong val, byte[] array, int offset)
        {
            array[offset++] = (byte)(val >> 56);
            array[offset++] = (byte)((val >> 48) & 0xFF);
            array[offset++] = (byte)((val >> 40) & 0xFF);
            array[offset++] = (byte)((val >> 32) & 0xFF);
            array[offset++] = (byte)((val >> 24) & 0xFF);
            array[offset++] = (byte)((val >> 16) & 0xFF);
            array[offset++] = (byte)((val >> 8) & 0xFF);
            array[offset] = (byte)(val & 0xFF);
        }

        /// <summary>
        /// The cast to ulong keeps all 64 bits, so the bytes written match the signed value.
        /// </summary>
        public static void ToBigEndian(this long val, byte[] array, int offset)
        {
            ((ulong)val).ToBigEndian(array, offset);
        }

        public static byte[] ToBigEndian(this ulong val)
        {
            // The bits are reinterpreted without change, so the byte sequence is the same as for
            // the ulong.
            return ((long)val).ToBigEndian();
        }

        public static T FromBigEndian<T>(this byte[] data)
        {
            return FromBigEndian<T>(data, 0);
        }

        public static T FromBigEndian<T>(this byte[] data, int offset)
        {
            // offset is passed as a copy, so the caller's variable does not advance.
            return FromBigEndian<T>(data, ref offset);
        }

        /// <summary>
        /// Reads the width of T at offset and advances offset past it. C# evaluates operands left
        /// to right, so each data[offset++] takes the next byte in order. Too few bytes throw
        /// IndexOutOfRangeException, and an unsupported T (such as float) throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static T FromBigEndian<T>(this byte[] data, ref int offset)
        {
            TypeCode type = Type.GetTypeCode(typeof(T));
            switch (type)
            {
                case TypeCode.Byte:
                case TypeCode.Char:
                case TypeCode.Boolean:
                    // For Boolean, any nonzero byte reads as true.
                    return (T)Convert.ChangeType(data[offset++], type);

                case TypeCode.UInt16:
                    return (T)Convert.ChangeType((ushort)((data[offset++] << 8) + data[offset++]), type);

                case TypeCode.Int16:
                    return (T)Convert.ChangeType((short)((data[offset++] << 8) + data[offset++]), type);

                case TypeCode.UInt32:
                    return (T)Convert.ChangeType((uint)((data[offset++] << 24) + (data[offset++] << 16) + (data[offset++] << 8) + data[offset++]), type);

                case TypeCode.Int32:
                    // The int sum reproduces negative values. For example, {0xFF, 0xFF, 0xFF,
                    // 0xFE} gives -2.
                    return (T)Convert.ChangeType(((data[offset++] << 24) + (data[offset++] << 16) + (data[offset++] << 8) + data[offset++]), type);

                case TypeCode.UInt64:
                    // Each byte is widened before it is shifted, because an int shift by 32 or
                    // more would use the count modulo 32.
                    return (T)Convert.ChangeType((((ulong)(uint)data[offset++] << 56) + ((ulong)(uint)data[offset++] << 48) + ((ulong)(uint)data[offset++] << 40) + ((ulong)(uint)data[offset++] << 32) + ((ulong)(uint)data[offset++] << 24) + ((ulong)(uint)data[offset++] << 16) + ((ulong)(uint)data[offset++] << 8) + data[offset++]), typeof(T));

                case TypeCode.Int64:
                    return (T)Convert.ChangeType(((((long)(uint)data[offset++] << 56) + ((long)(uint)data[offset++] << 48) + ((long)(uint)data[offset++] << 40) + ((long)(uint)data[offset++] << 32) + ((long)(uint)data[offset++] << 24) + ((long)(uint)data[offset++] << 16) + ((long)(uint)data[offset++] << 8) + data[offset++])), typeof(T));

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public static T FromBigEndian<T>(this ArraySegment<byte> data)
        {
            // Reads from the underlying array starting at the segment's Offset.
            return FromBigEndian<T>(data.Array, data.Offset);
        }

        /// <summary>
        /// Gets a struct from the array. The byte array must be of a type that specifically
        /// implements a StructLayout
        /// <code>[StructLayout(LayoutKind.Sequential)]</code> or if using object members:
        /// <code>[StructLayout(LayoutKind.Sequential, CharSet.Ansi)]</code>
        /// </summary>
        /// <typeparam name="T">The type of the struct to extract from the array</typeparam>
        /// <param name="data">The array containing the data to marshall</param>
        /// <param name="offset">The location in the data to marshall from</param>
        /// <returns>The struct from the byte array</returns>
        public static T FromBigEndianToStruct<T>(this byte[] data, int offset)
            where T : struct
        {
            return FromBigEndianToStruct<T>(data, ref offset);
        }

        /// <summary>
        /// Gets a struct from the array. The byte array must be of a type that specifically
        /// implements a StructLayout
        /// <code>[StructLayout(LayoutKind.Sequential)]</code> or if using object members:
        /// <code>[StructLayout(LayoutKind.Sequential, CharSet.Ansi)]</code>
        /// </summary>
        /// <typeparam name="T">The type of the struct to extract from the array</typeparam>
        /// <param name="data">The array containing the data to marshall</param>
        /// <param name="offset">The location in the data to marshall from</param>
        /// <returns>The struct from the byte array</returns>
        public static T FromBigEndianToStruct<T>(this byte[] data, ref int offset)
            where T : struct
        {
            // Marshal.SizeOf gives the unmanaged size, including layout padding. That many bytes
            // must exist from offset, otherwise Array.Copy throws ArgumentException.
            int size = Marshal.SizeOf(typeof(T));
            byte[] temp = new byte[size];

            // Works on a scratch copy so that the caller's array is not reversed in place.
            Array.Copy(data, offset, temp, 0, size);

            // Reverse the byte order of all struct elements if they are not all one byte
            ManipulateArrayForType(typeof(T), temp, 0);

            // Marshal data into struct and return
            IntPtr intPtr = Marshal.AllocHGlobal(size);
            Marshal.Copy(temp, 0, intPtr, size);
            T val = (T)Marshal.PtrToStructure(intPtr, typeof(T));
            Marshal.FreeHGlobal(intPtr);
            offset += size;

            return val;
        }

        /// <summary>
        /// Recurse into array manipulating to the correct endianness. If the class has members of
        /// other classes recurse into those types to manipulate their byte arrays as well
        /// </summary>
        /// <param name="type">Type to manipulate as a base of all members</param>
        /// <param name="data">The byte array to manipulate</param>
        /// <param name="from">Where in the data to sort from, this must be a multiple of the type</param>
        private static void ManipulateArrayForType(Type type, byte[] data, int from)
        {
            // GetFields() without binding flags lists public fields only, so non-public fields
            // keep their byte order.
            foreach (FieldInfo fi in type.GetFields())
            {
                Type fiType = fi.FieldType;

                // Statics take no space in the layout. String bytes do not depend on endianness.
                if (fi.IsStatic || fiType == typeof(string))
                {
                    continue;
                }

                // Offset based on where field is positioned in memory, do not assume it is accurate to pack and size of class fields
                int offset = Marshal.OffsetOf(type, fi.Name).ToInt32();

                // An enum is swapped according to the size of its underlying integer.
                if (fiType.IsEnum)
                {
                    fiType = Enum.GetUnderlyingType(fiType);
                }

                // A type with no public instance fields, such as a primitive, is treated as a leaf
                // and reversed as a whole. A struct with fields is walked recursively, with its
                // base offset added.
                if (fiType.GetFields()
                          .Where(nf => !nf.IsStatic)
                          .ToArray()
                          .Length == 0)
                {
                    Array.Reverse(data, from + offset, Marshal.SizeOf(fiType));
                }
                else
                {
                    ManipulateArrayForType(fiType, data, from + offset);
                }
            }
        }

        /// <summary>
        /// Defaults to ASCII, which decodes bytes above 0x7F as '?'.
        /// </summary>
        public static string ExtractString(this byte[] data, int stringOffset, int stringLength, Encoding encoder = null)
        {
            if (encoder == null)
            {
                encoder = Encoding.ASCII;
            }
            return encoder.GetString(data, stringOffset, stringLength);
        }

        /// <summary>
        /// Takes a byte array, converts from big endian to a ushort length known as the prefixLength and then converts
        /// that many following bytes to an ASCII string
        /// </summary>
        /// <param name="data">Byte array to take length prefix and binary string from</param>
        /// <param name="offset">Where in the byte array to start looking</param>
        /// <returns>The extracted string</returns>
        public static string ExtractStringWithLength(this byte[] data, ref int offset)
        {
            // The length prefix is two bytes, big-endian. For example, {0x00, 0x03, 'a', 'b', 'c'}
            // returns "abc" and advances offset by 5.
            ushort strLength = data.FromBigEndian<ushort>(ref offset);
            string extractedString = data.ExtractString(offset, strLength);
            offset += strLength;
            return extractedString;
        }

        /// <summary>
        /// Always returns exactly requiredLength bytes. Longer strings are cut and shorter ones are
        /// zero-padded. A null string yields a zero-filled buffer.
        /// </summary>
        public static byte[] GetBytes(string s, int requiredLength)
        {
            byte[] ret = new byte[requiredLength];
            if (!String.IsNullOrEmpty(s))
            {
                byte[] src = Encoding.ASCII.GetBytes(s);
                Array.Copy(src, ret, src.Length < requiredLength ? src.Length : requiredLength);
            }
            return ret;
        }
    }
}
