using NLog;
using System;
using System.Collections.Generic;
using System.Text;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Manipulate data stream to and from byte buffer
    /// </summary>
    internal sealed class ByteManipulators
    {
        /// <summary>
        /// Only used by the string reader, to report a declared length that runs past the end of
        /// the frame.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Convert byte array into INT8 format from 8bit buffer - ref version
        /// </summary>
        /// <param name="Frame">Source of big endian 8 bit data</param>
        /// <param name="From">Index to first byte, incremented by one post read</param>
        /// <param name="Value">Int to store read value in</param>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void FromBigEndianBytesINT8(byte[] Frame, ref int From, out int Value)
        {
            // The sbyte cast sign-extends, so 0xFF reads as -1 and not 255.
            var v = (sbyte)Frame[From++];
            Value = v;
        }

        /// <summary>
        /// Convert byte array into INT16 format from endian 16bit buffer - ref version
        /// </summary>
        /// <param name="Frame">Source of big endian 16 bit data</param>
        /// <param name="From">Index to first byte, incremented by two post read</param>
        /// <param name="Value">Short to store read value in</param>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void FromBigEndianBytesINT16(byte[] Frame, ref int From, out int Value)
        {
            Value = FromBigEndianBytesINT16(Frame, ref From);
        }

        /// <summary>
        /// Convert an array of bytes to an Int16 type
        /// </summary>
        /// <param name="Frame">Source of big endian 16 bit data</param>
        /// <param name="From">Index to first byte, incremented by two post read</param>
        /// <returns>Int16 parsed from big endian data</returns>
        public static Int16 FromBigEndianBytesINT16(byte[] Frame, ref int From)
        {
            // The high byte goes through the Int16 cast, so 0x80 or above yields a negative value:
            // bytes 0xFF 0xFE give -2.
            Int16 Value = (Int16)(Frame[From++] << 8);
            // The low byte is added, not ORed; no carry is possible because the low eight bits are
            // still zero after the shift.
            Value += Frame[From++];

            return Value;
        }

        /// <summary>
        /// Convert a value into a pair of bytes in big endian format - ref version
        /// </summary>
        /// <param name="Frame">Target buffer for the 8 bit data</param>
        /// <param name="From">Index to first byte in the buffer, incremented by one per byte written</param>
        /// <param name="Value">Value to convert into bytes</param>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void ToBigEndianBytesINT16(byte[] Frame, ref int From, int Value)
        {
            // Only the low 16 bits of Value are written, so values outside the Int16 or UInt16
            // range lose their upper bits without any error.
            Frame[From++] = (byte)((Value >> 8) & 0xFF);
            Frame[From++] = (byte)(Value & 0xFF);
        }

        /// <summary>
        /// Convert an array of bytes to an Uint16 type
        /// </summary>
        /// <param name="Frame">Source of big endian 16 bit data</param>
        /// <param name="From">Index to first byte, incremented by two post read</param>
        /// <param name="Value">UInt16 to store read value in</param>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void FromBigEndianBytesUINT16(byte[] Frame, ref int From, out UInt16 Value)
        {
            Value = FromBigEndianBytesUINT16(Frame, ref From);
        }

        /// <summary>
        /// Convert an array of bytes to an Uint16 type
        /// </summary>
        /// <param name="Frame">Source of big endian 16 bit data</param>
        /// <param name="From">Index to first byte, incremented by two post read</param>
        /// <returns>UInt16 parsed from big endian data</returns>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static UInt16 FromBigEndianBytesUINT16(byte[] Frame, ref int From)
        {
            // Bytes 0x12 0x34 give 0x1234 = 4660; the byte promotes to int, so the shift cannot
            // lose the high byte before the cast.
            UInt16 Value = (UInt16)(Frame[From++] << 8);
            Value += Frame[From++];

            return Value;
        }

        /// <summary>
        /// Convert a value into a pair of bytes in big endian format - ref version
        /// </summary>
        /// <param name="Frame">Target buffer for the 8 bit data</param>
        /// <param name="From">Index to first byte in the buffer, incremented by one per byte written</param>
        /// <param name="Value">Value to convert into bytes</param>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void ToBigEndianBytesUINT16(byte[] Frame, ref int From, UInt16 Value)
        {
            Frame[From++] = (byte)((Value >> 8) & 0xFF);
            Frame[From++] = (byte)(Value & 0xFF);
        }

        /// <summary>
        /// Convert an array of bytes to an Int32 type - ref version
        /// </summary>
        /// <param name="Frame">Source of big endian 32 bit data</param>
        /// <param name="From">Index to first byte, incremented by four post read</param>
        /// <param name="Value">INT32 to store read value in</param>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void FromBigEndianBytesINT32(byte[] Frame, ref int From, out int Value)
        {
            Value = FromBigEndianBytesINT32(Frame, ref From);
        }

        /// <summary>
        /// Convert an array of bytes to an Int32 type
        /// </summary>
        /// <param name="Frame">Source of big endian 32 bit data</param>
        /// <param name="From">Index to first byte, incremented by four post read</param>
        /// <returns>Int32 parsed from big endian data</returns>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static int FromBigEndianBytesINT32(byte[] Frame, ref int From)
        {
            // The shift of the first byte fills bit 31, so a first byte of 0x80 or above gives a
            // negative result: 0xFF 0xFF 0xFF 0xFF reads as -1.
            int Value = Frame[From++] << 24;
            Value += Frame[From++] << 16;
            Value += Frame[From++] << 8;
            Value += Frame[From++];

            return Value;
        }

        /// <summary>
        /// Convert a value into four bytes in big endian format - ref version
        /// </summary>
        /// <param name="Frame">Target buffer for the 8 bit data</param>
        /// <param name="From">Index to first byte in the buffer, incremented by one per byte written</param>
        /// <param name="Value">Value to convert into bytes</param>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void ToBigEndianBytesINT32(byte[] Frame, ref int From, Int32 Value)
        {
            Frame[From++] = (byte)((Value >> 24) & 0xFF);
            Frame[From++] = (byte)((Value >> 16) & 0xFF);
            Frame[From++] = (byte)((Value >> 8) & 0xFF);
            Frame[From++] = (byte)(Value & 0xFF);
        }

        /// <summary>
        /// Convert an array of bytes to an Uint32 type - ref version
        /// </summary>
        /// <param name="Frame">Source of big endian 32 bit data</param>
        /// <param name="From">Index to first byte, incremented by four post read</param>
        /// <param name="Value">UNT32 to store read value in</param>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void FromBigEndianBytesUINT32(byte[] Frame, ref int From, out uint Value)
        {
            Value = FromBigEndianBytesUINT32(Frame, ref From);
        }

        /// <summary>
        /// Convert an array of bytes to an Uint32 type
        /// </summary>
        /// <param name="Frame">Source of big endian 32 bit data</param>
        /// <param name="From">Index to first byte, incremented by four post read</param>
        /// <returns>UINT32 parsed from big endian data</returns>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static uint FromBigEndianBytesUINT32(byte[] Frame, ref int From)
        {
            // This builds the same signed int as the INT32 reader; the final cast reinterprets the
            // bits, so 0xFF 0xFF 0xFF 0xFF gives 4294967295.
            int Value = Frame[From++] << 24;
            Value += Frame[From++] << 16;
            Value += Frame[From++] << 8;
            Value += Frame[From++];

            // Under the default unchecked context this cast keeps the bit pattern and never
            // throws.
            return (uint)Value;
        }

        /// <summary>
        /// Convert an array of bytes to an Uint64 type - ref version
        /// </summary>
        /// <param name="Frame">Source of big endian 64 bit data</param>
        /// <param name="From">Index to first byte, incremented by 8 post read</param>
        /// <param name="Value">UINT64 to store read value in</param>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void FromBigEndianBytesUINT64(byte[] Frame, ref int From, out ulong Value)
        {
            Value = FromBigEndianBytesUINT64(Frame, ref From);
        }

        /// <summary>
        /// Convert an array of bytes to an Uint64 type
        /// </summary>
        /// <param name="Frame">Source of big endian 64 bit data</param>
        /// <param name="From">Index to first byte, incremented by 8 post read</param>
        /// <returns>UINT64 parsed from big endian data</returns>
        public static ulong FromBigEndianBytesUINT64(byte[] Frame, ref int From)
        {
            // Each byte is widened to ulong before shifting, because a shift on int would use only
            // the low five bits of the count, so << 56 would act as << 24.
            ulong Value = (ulong)Frame[From++] << 56;
            Value += (ulong)Frame[From++] << 48;
            Value += (ulong)Frame[From++] << 40;
            Value += (ulong)Frame[From++] << 32;
            Value += (ulong)Frame[From++] << 24;
            Value += (ulong)Frame[From++] << 16;
            Value += (ulong)Frame[From++] << 8;
            Value += Frame[From++];

            return Value;
        }

        /// <summary>
        /// Convert an array of bytes to an Int64 type - ref version
        /// </summary>
        /// <param name="Frame">Source of big endian 64 bit data</param>
        /// <param name="From">Index to first byte, incremented by 8 post read</param>
        /// <param name="Value">INT64 to store read value in</param>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void FromBigEndianBytesINT64(byte[] Frame, ref int From, out long Value)
        {
            Value = FromBigEndianBytesINT64(Frame, ref From);
        }

        /// <summary>
        /// Convert an array of bytes to an Int64 type
        /// </summary>
        /// <param name="Frame">Source of big endian 64 bit data</param>
        /// <param name="From">Index to first byte, incremented by 8 post read</param>
        /// <returns>INT64 parsed from big endian data</returns>
        public static long FromBigEndianBytesINT64(byte[] Frame, ref int From)
        {
            // The value is assembled unsigned and cast at the end, so a first byte of 0x80 or
            // above gives a negative long.
            ulong Value = (ulong)Frame[From++] << 56;
            Value += (ulong)Frame[From++] << 48;
            Value += (ulong)Frame[From++] << 40;
            Value += (ulong)Frame[From++] << 32;
            Value += (ulong)Frame[From++] << 24;
            Value += (ulong)Frame[From++] << 16;
            Value += (ulong)Frame[From++] << 8;
            Value += Frame[From++];

            return (long)Value;
        }

        /// <summary>
        /// Convert a value into four bytes in big endian format - ref version
        /// </summary>
        /// <param name="Frame">Target buffer for the 8 bit data</param>
        /// <param name="From">Index to first byte in the buffer, incremented by one per byte written</param>
        /// <param name="Value">Value to convert into bytes</param>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void ToBigEndianBytesUINT32(byte[] Frame, ref int From, UInt32 Value)
        {
            Frame[From++] = (byte)((Value >> 24) & 0xFF);
            Frame[From++] = (byte)((Value >> 16) & 0xFF);
            Frame[From++] = (byte)((Value >> 8) & 0xFF);
            Frame[From++] = (byte)(Value & 0xFF);
        }

        /// <summary>
        /// Convert UINT64 to big-endian byte array
        /// </summary>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void ToBigEndianBytesUINT64(byte[] Frame, ref int From, UInt64 Value)
        {
            // The eight bytes go out most significant first and mirror the order that
            // FromBigEndianBytesUINT64 reads them back.
            Frame[From++] = (byte)((Value >> 56) & 0xFF);
            Frame[From++] = (byte)((Value >> 48) & 0xFF);
            Frame[From++] = (byte)((Value >> 40) & 0xFF);
            Frame[From++] = (byte)((Value >> 32) & 0xFF);
            Frame[From++] = (byte)((Value >> 24) & 0xFF);
            Frame[From++] = (byte)((Value >> 16) & 0xFF);
            Frame[From++] = (byte)((Value >> 8) & 0xFF);
            Frame[From++] = (byte)((Value >> 0) & 0xFF);
        }

        /// <summary>
        /// Convert Int64 to big-endian byte array
        /// </summary>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void ToBigEndianBytesINT64(byte[] Frame, ref int From, Int64 Value)
        {
            // On a signed value >> is arithmetic, but the mask keeps exactly one byte each time,
            // so negative values round-trip through FromBigEndianBytesINT64.
            Frame[From++] = (byte)((Value >> 56) & 0xFF);
            Frame[From++] = (byte)((Value >> 48) & 0xFF);
            Frame[From++] = (byte)((Value >> 40) & 0xFF);
            Frame[From++] = (byte)((Value >> 32) & 0xFF);
            Frame[From++] = (byte)((Value >> 24) & 0xFF);
            Frame[From++] = (byte)((Value >> 16) & 0xFF);
            Frame[From++] = (byte)((Value >> 8) & 0xFF);
            Frame[From++] = (byte)((Value >> 0) & 0xFF);
        }

        /// <summary>
        /// Convert 4 bytes into IEEE single - ref version
        /// </summary>
        /// <param name="Frame">Source of data</param>
        /// <param name="From">Index to first byte, incremented post read</param>
        /// <param name="Value">Single to store read value in</param>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void FromBigEndianBytesSINGLE(byte[] Frame, ref int From, out float Value)
        {
            // A copy is made because Array.Reverse would otherwise reorder the caller's frame in
            // place.
            var Reverse = new byte[4];

            for (int unpack = 0; unpack < 4; unpack++)
            {
                Reverse[unpack] = Frame[From++];
            }

            // BitConverter follows the host byte order, so the big-endian wire bytes are flipped
            // only on little-endian hosts. A float of 1.0 is 0x3F 0x80 0x00 0x00 on the wire.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(Reverse);
            }

            Value = BitConverter.ToSingle(Reverse, 0);
        }

        /// <summary>
        /// Convert single to four bytes
        /// </summary>
        /// <param name="Frame">Target buffer</param>
        /// <param name="From">Index to first byte in the buffer, incremented post write</param>
        /// <param name="Value">Value to convert into bytes</param>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void ToBigEndianBytesSINGLE(byte[] Frame, ref int From, float Value)
        {
            // BitConverter.GetBytes returns host-order bytes; they are reversed below so the frame
            // always holds the most significant byte first.
            byte[] bytes = BitConverter.GetBytes(Value);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            foreach (byte b in bytes)
            {
                Frame[From++] = b;
            }
        }

        /// <summary>
        /// Convert 8 bytes into IEEE double - ref version
        /// </summary>
        /// <param name="Frame">Source of data</param>
        /// <param name="From">Index to first byte, incremented post read</param>
        /// <param name="Value">Double to store read value in</param>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void FromBigEndianBytesDOUBLE(byte[] Frame, ref int From, out double Value)
        {
            // The same approach as the single reader, with eight bytes: a double of 1.0 is 0x3F
            // 0xF0 followed by six zeros on the wire.
            var Reverse = new byte[8];

            for (int unpack = 0; unpack < 8; unpack++)
            {
                Reverse[unpack] = Frame[From++];
            }

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(Reverse);
            }

            Value = BitConverter.ToDouble(Reverse, 0);
        }

        /// <summary>
        /// Convert double to 8 bytes
        /// </summary>
        /// <param name="Frame">Target buffer</param>
        /// <param name="From">Index to first byte in the buffer, incremented post write</param>
        /// <param name="Value">Value to convert into bytes</param>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void ToBigEndianBytesDOUBLE(byte[] Frame, ref int From, double Value)
        {
            byte[] bytes = BitConverter.GetBytes(Value);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            foreach (byte b in bytes)
            {
                Frame[From++] = b;
            }
        }

        /// <summary>
        /// Extract a string from a MyReflex frame - ref version
        /// </summary>
        /// <param name="frame">Source of string data</param>
        /// <param name="from">Index to start of string, incremented by length of string - removing any terminator</param>
        /// <param name="value">String to store read value in</param>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void FromBigEndianBytesSTRING(byte[] frame, ref int from, out string value)
        {
            value = FromBigEndianBytesSTRING(frame, ref from);
        }

        /// <summary>
        /// Extract a string from a MyReflex frame
        /// </summary>
        /// <param name="frame">Source of string data</param>
        /// <param name="from">Index to start of string, incremented by length of string - removing any terminator</param>
        /// <returns>String parsed from big endian data</returns>
        public static string FromBigEndianBytesSTRING(byte[] frame, ref int from)
        {
            string value;
            ushort strLen;
            // The wire layout is a 2-byte big-endian length, then up to that many bytes of UTF-8
            // text, which may be padded or ended early by a zero byte.
            FromBigEndianBytesUINT16(frame, ref from, out strLen);
            value = string.Empty;
            var startOfString = from;
            // A declared length past the end of the frame is clipped to the bytes that remain, and
            // only a warning is logged. A frame of length 10 with text starting at 4 and length 20
            // reads 6 bytes.
            var overRun = startOfString + strLen > frame.Length;
            if (overRun)
            {
                var overRunLen = (ushort)(frame.Length - startOfString);
                Logger.Warn($"Supplied string length {strLen} would overrun payload buffer - length clipped to : {overRunLen}");
                strLen = overRunLen;
            }
            // An empty string returns "" after consuming only the 2-byte length.
            if (strLen <= 0)
            {
                return value;
            }
            // A zero byte ends the text early, but the text is still cut at the declared length
            // when no zero byte is found.
            var nullterm = startOfString + strLen;
            for (int searchforterm = startOfString; searchforterm < nullterm; searchforterm++)
            {
                if (frame[searchforterm] == 0)
                {
                    nullterm = searchforterm;
                    break;
                }
            }
            from += strLen;
            // A zero byte at the very start gives "" while still consuming the whole field.
            if (startOfString == nullterm)
            {
                return value;
            }
            value = new System.Text.UTF8Encoding().GetString(frame, startOfString, nullterm - startOfString);
            if (overRun)
            {
                Logger.Warn("Clipped String : " + value);
            }
            return value;
        }

        /// <summary>
        /// Insert the supplied string into the current frame at the 'from' position pre-pending its length in the first two bytes
        /// </summary>
        /// <param name="Frame">Index to contain the supplied string value</param>
        /// <param name="From">Target location for the data</param>
        /// <param name="Value">Source of data</param>
        /// <exception cref="IndexOutOfRangeException">If overrun of buffer detected</exception>
        public static void ToBigEndianBytesSTRING(byte[] Frame, ref int From, string Value)
        {
            // The string is written as UTF-8 and the length prefix counts those bytes, which
            // matches the UTF-8 decoding on read.
            var utf8 = Encoding.UTF8.GetBytes(Value);
            ToBigEndianBytesUINT16(Frame, ref From, (ushort)utf8.Length);
            foreach (var c in utf8)
            {
                Frame[From++] = c;
            }
        }

        /// <summary>
        /// Swaps the bytes of a word to counter little-endian conversion in .NET/Windows
        /// </summary>
        /// <param name="value">Value to be swapped</param>
        /// <returns>Value with bytes swapped</returns>
        public static Int16 SwapByteOrder(Int16 value)
        {
            // 0x1234 becomes 0x3412. The mask after >> 8 removes sign-extension bits for negative
            // values.
            return (Int16)(((value & 0xff) << 8) | ((value >> 8) & 0xff));
        }

        /// <summary>
        /// Swaps the bytes of a word to counter little-endian conversion in .NET/Windows
        /// </summary>
        /// <param name="value">Value to be swapped</param>
        /// <returns>Value with bytes swapped</returns>
        public static UInt16 SwapByteOrder(UInt16 value)
        {
            return (UInt16)(((value & 0xff) << 8) | ((value >> 8) & 0xff));
        }

        /// <summary>
        /// Swaps the bytes of a dword to counter little-endian conversion in .NET/Windows
        /// </summary>
        /// <param name="value">Value to be swapped</param>
        /// <returns>Value with bytes swapped</returns>
        public static Int32 SwapByteOrder(Int32 value)
        {
            // Each half is swapped, the halves trade places, and & 0xffff keeps negative halves
            // from sign-extending into the other half. 0x11223344 becomes 0x44332211.
            return ((SwapByteOrder((Int16)(value)) & 0xffff) << 16) |
                   ((SwapByteOrder((Int16)(value >> 16)) & 0xffff));
        }

        /// <summary>
        /// Swaps the bytes of a dword to counter little-endian conversion in .NET/Windows
        /// </summary>
        /// <param name="value">Value to be swapped</param>
        /// <returns>Value with bytes swapped</returns>
        public static UInt32 SwapByteOrder(UInt32 value)
        {
            // The low half, once swapped, becomes the high half of the result, and the high half
            // becomes the low half.
            UInt32 bottom16 = SwapByteOrder((UInt16)(value & 0xffff));
            UInt32 top16 = SwapByteOrder((UInt16)((value >> 16) & 0xffff));

            return (bottom16 << 16) | top16;
        }

        /// <summary>
        /// Swaps the bytes of a qword to counter little-endian conversion in .NET/Windows
        /// </summary>
        /// <param name="value">Value to be swapped</param>
        /// <returns>Value with bytes swapped</returns>
        public static Int64 SwapByteOrder(Int64 value)
        {
            // & 0xffffffff is done in long, so each swapped 32-bit half stays in its own half.
            return ((SwapByteOrder((Int32)(value)) & 0xffffffff) << 32) |
                   ((SwapByteOrder((Int32)(value >> 32)) & 0xffffffff));
        }

        /// <summary>
        /// Swaps the bytes of a qword to counter little-endian conversion in .NET/Windows
        /// </summary>
        /// <param name="value">Value to be swapped</param>
        /// <returns>Value with bytes swapped</returns>
        public static UInt64 SwapByteOrder(UInt64 value)
        {
            UInt64 bottom32 = SwapByteOrder((UInt32)(value & 0xffffffff));
            UInt64 top32 = SwapByteOrder((UInt32)(value >> 32));

            return ((bottom32 << 32) | top32);
        }

        /// <summary>
        /// Stores a Time64 into 2 uint variables, seconds and nanosec
        /// </summary>
        /// <param name="seconds">The seconds part of the time</param>
        /// <param name="nanoSeconds">The nanoseconds part</param>
        /// <returns>The converted ulong</returns>
        public static ulong ToTime64(uint seconds, uint nanoSeconds)
        {
            // Each part is byte-swapped and then laid out in host order, seconds first. On a
            // little-endian host the eight bytes in memory are the seconds big-endian then the
            // nanoseconds big-endian, so the result is the wire byte image and not a numeric
            // value.
            uint secs = SwapByteOrder(seconds);
            uint nanos = SwapByteOrder(nanoSeconds);

            List<byte> neededPacket = new List<byte>();
            neededPacket.AddRange(BitConverter.GetBytes(secs));
            neededPacket.AddRange(BitConverter.GetBytes(nanos));
            return BitConverter.ToUInt64(neededPacket.ToArray(), 0);
        }

        /// <summary>
        /// Divide a time 64 into 2 parts, namely seconds and nano seconds
        /// </summary>
        /// <param name="time64">The time64 to divide</param>
        /// <param name="seconds">Output, the time in seconds</param>
        /// <param name="nanoSeconds">Output, the nano ceonds</param>
        public static void FromTime64(ulong time64, out uint seconds, out uint nanoSeconds)
        {
            // This is the inverse of ToTime64: the first four host-order bytes hold the seconds
            // and the next four the nanoseconds, each swapped back to a normal value.
            List<byte> neededPacket = new List<byte>();
            neededPacket.AddRange(BitConverter.GetBytes(time64));
            uint secs = BitConverter.ToUInt32(neededPacket.ToArray(), 0);
            uint nanos = BitConverter.ToUInt32(neededPacket.ToArray(), 4);
            seconds = SwapByteOrder(secs);
            nanoSeconds = SwapByteOrder(nanos);
        }
    }
}
