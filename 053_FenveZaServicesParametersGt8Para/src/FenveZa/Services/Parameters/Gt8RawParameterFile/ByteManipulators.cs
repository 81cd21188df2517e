/*
 * Provides static helpers that read and write big-endian values at a position in a byte array.
 * Every method takes the array and a ref position, works at that position and then advances it
 * past the bytes it used. Calls can therefore be chained to walk a frame field by field. Integers
 * are built or split by shifting, and floating-point values go through BitConverter with the bytes
 * reversed on little-endian hosts. Strings are UTF-8 bytes preceded by a 16-bit byte count. Bounds
 * are left to the array indexer, which throws when a field runs past the end.
 */
namespace FenveZa.Services.Parameters.Gt8RawParameterFile
{
    using System;
    using System.Text;

    public class ByteManipulators
    {
        /// <summary>
        /// Reads one byte as signed: 0xFF gives -1 and 0x7F gives 127. From advances by 1.
        /// </summary>
        public static void FromBigEndianBytesINT8(byte[] Frame, ref int From, out int Value)
        {
            sbyte b1;

            b1 = (sbyte)(Frame[From]);
            From = From + 1;
            Value = (int)b1;
        }
        public static void FromBigEndianBytesINT16(byte[] Frame, ref int From, out int Value)

        {
            short b1;

            // Example: bytes 0xFF 0x38. 0xFF << 8 is 65280, which the short cast turns into -256,
            // and adding 0x38 gives -200. From advances by 2.
            b1 = (short)(Frame[From] << 8);
            From = From + 1;
            b1 += (short)(Frame[From]);
            From = From + 1;
            Value = (int)b1;

        }

        /// <summary>
        /// Writes only the low 16 bits of Value, high byte first. Higher bits are dropped, so 70000
        /// (0x11170) is written as 0x11 0x70.
        /// </summary>
        public static void ToBigEndianBytesINT16(byte[] Frame, ref int From, int Value)

        {
            Frame[From] = (byte)((Value >> 8) & 0xFF);
            From = From + 1;
            Frame[From] = (byte)((Value) & 0xFF);
            From = From + 1;
        }

        public static void FromBigEndianBytesUINT16(byte[] Frame, ref int From, out ushort Value)

        {
            ushort b1;

            // Example: bytes 0x12 0x34 give 4660, and From advances by 2.
            b1 = (ushort)(Frame[From] << 8);
            From = From + 1;
            b1 += (ushort)(Frame[From]);
            From = From + 1;

            Value = b1;
        }

        public static void ToBigEndianBytesUINT16(byte[] Frame, ref int From, ushort Value)

        {
            Frame[From] = (byte)((Value >> 8) & 0xFF);
            From = From + 1;
            Frame[From] = (byte)((Value) & 0xFF);
            From = From + 1;
        }

        public static void FromBigEndianBytesINT32(byte[] Frame, ref int From, out int Value)

        {
            int b1;

            // Adding the shifted bytes gives the same result as ORing them, because they never
            // overlap. A first byte of 0x80 or more makes the int result negative.
            b1 = Frame[From] << 24;
            From = From + 1;
            b1 += Frame[From] << 16;
            From = From + 1;
            b1 += Frame[From] << 8;
            From = From + 1;
            b1 += Frame[From];
            From = From + 1;
            Value = b1;
        }

        public static void ToBigEndianBytesINT32(byte[] Frame, ref int From, int Value)

        {
            // Each byte is masked after the shift, so negative values are written in two's
            // complement: -1 becomes 0xFF 0xFF 0xFF 0xFF.
            Frame[From] = (byte)((Value >> 24) & 0xFF);
            From = From + 1;
            Frame[From] = (byte)((Value >> 16) & 0xFF);
            From = From + 1;
            Frame[From] = (byte)((Value >> 8) & 0xFF);
            From = From + 1;
            Frame[From] = (byte)((Value) & 0xFF);
            From = From + 1;
        }

        public static void FromBigEndianBytesUINT32(byte[] Frame, ref int From, out uint Value)

        {
            uint b1;

            // The int shift result is reinterpreted as uint, so a first byte of 0x80 gives
            // 2147483648.
            b1 = (uint)(Frame[From] << 24);
            From = From + 1;
            b1 += (uint)(Frame[From] << 16);
            From = From + 1;
            b1 += (uint)(Frame[From] << 8);
            From = From + 1;
            b1 += (uint)(Frame[From]);
            From = From + 1;
            Value = b1;
        }

        public static void ToBigEndianBytesUINT32(byte[] Frame, ref int From, uint Value)

        {
            Frame[From] = (byte)((Value >> 24) & 0xFF);
            From = From + 1;
            Frame[From] = (byte)((Value >> 16) & 0xFF);
            From = From + 1;
            Frame[From] = (byte)((Value >> 8) & 0xFF);
            From = From + 1;
            Frame[From] = (byte)((Value) & 0xFF);
            From = From + 1;
        }

        public static void FromBigEndianBytesSINGLE(byte[] Frame, ref int From, out float Value)

        {
            // The four bytes are copied out first, so they can be reversed without changing Frame.
            byte[] temp = new byte[4];

            for (int i = 0; i < 4; i++)
            {
                temp[i] = Frame[From];
                From++;
            }

            // The frame holds the most significant byte first, while BitConverter uses the host's
            // order, so the copy is reversed on little-endian hosts.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(temp);
            }

            Value = BitConverter.ToSingle(temp, 0);
        }

        public static void ToBigEndianBytesSINGLE(byte[] Frame, ref int From, float Value)

        {
            // GetBytes returns the host's order, and reversing on little-endian hosts puts the
            // most significant byte first in the frame.
            byte[] temp = BitConverter.GetBytes(Value);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(temp);
            }

            foreach (byte b in temp)
            {
                Frame[From] = b;
                From++;
            }
        }

        public static void FromBigEndianBytesDOUBLE(byte[] Frame, ref int From, out double Value)

        {
            // This works like the SINGLE reader, but over 8 bytes.
            byte[] temp = new byte[8];

            for (int i = 0; i < 8; i++)
            {
                temp[i] = Frame[From];
                From++;
            }

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(temp);
            }

            Value = BitConverter.ToDouble(temp, 0);
        }

        public static void ToBigEndianBytesDOUBLE(byte[] Frame, ref int From, double Value)

        {
            byte[] temp = BitConverter.GetBytes(Value);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(temp);
            }

            foreach (byte b in temp)
            {
                Frame[From] = b;
                From++;
            }
        }

        /// <summary>
        /// Reads a 16-bit big-endian byte count and then that many bytes decoded as UTF-8. Example:
        /// 0x00 0x02 0x48 0x69 gives "Hi" and advances From by 4. A count of zero gives an empty
        /// Value and advances From by 2 only.
        /// </summary>
        public static void FromBigEndianBytesSTRING(byte[] Frame, ref int From, out string Value)

        {
            ushort strlen;
            ushort tmpx;

            FromBigEndianBytesUINT16(Frame, ref From, out strlen);

            Value = "";

            if (strlen > 0)
            {
                byte[] temp = new byte[strlen];

                for (tmpx = 0; tmpx < strlen; tmpx++)
                {
                    temp[tmpx] = Frame[From];
                    From++;
                }

                UTF8Encoding tx = new UTF8Encoding();

                Value = tx.GetString(temp);


            }
        }

        public static void ToBigEndianBytesSTRING(byte[] Frame, ref int From, string Value)

        {
            // The string is written as UTF-8 and the length prefix counts those bytes, which
            // matches the UTF-8 decoding on read.
            byte[] thestring = new UTF8Encoding().GetBytes(Value);
            // The string must stay within 65535 UTF-8 bytes, the largest count the 16-bit prefix
            // can hold. Characters outside ASCII take several bytes each, so the byte count can
            // exceed the character count.
            ToBigEndianBytesUINT16(Frame, ref From, (ushort)thestring.Length);

            foreach (byte c in thestring)
            {
                Frame[From] = c;
                From++;
            }
        }
    }
}
