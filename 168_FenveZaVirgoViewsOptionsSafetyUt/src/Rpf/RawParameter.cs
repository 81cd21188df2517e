using System;
using System.Linq;

namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Rpf
{
    /// <summary>
    /// Represents what is found in an RPF file.
    /// </summary>
    public class RawParameter
    {
        /// <summary>
        /// Determines if this parameter follows the preceding parameter.
        /// </summary>
        private readonly bool _isFollowOn;

        /// <summary>
        /// Initialises a new instance of the <see cref="RawParameter" /> class.
        /// </summary>
        /// <param name="followOnAndSize">The byte that will tell us whether
        /// this is a followon parameter and the length.</param>
        public RawParameter(byte followOnAndSize)
        {
            // The top bit of the header byte flags a follow-on record and the low seven bits give
            // the value size, so 0x84 is a follow-on with a 4-byte value.
            _isFollowOn = (followOnAndSize & 0x80) == 0x80;
            ValueSize = followOnAndSize & 0x7F;

            // A follow-on record omits the 2-byte menu and 2-byte parameter numbers, so it is four
            // bytes shorter: header byte plus 4-byte format gives 5, while a full record adds the
            // two numbers for 9.
            if (_isFollowOn)
                ByteCount = 5 + ValueSize;
            else
                ByteCount = 9 + ValueSize;
        }

        /// <summary>
        /// Gets the total number of bytes being represented.
        /// </summary>
        public int ByteCount { get; private set; }

        /// <summary>
        /// Gets the data.
        /// </summary>
        public byte[] Bytes { get; private set; }

        /// <summary>
        /// Gets or sets the start index of these bytes.
        /// </summary>
        public int StartIndex { get; set; }

        /// <summary>
        /// Gets the size of the value in bytes.
        /// </summary>
        public int ValueSize { get; private set; }

        /// <summary>
        /// Gets the menu number.
        /// </summary>
        public ushort MenuNumber { get; private set; }

        /// <summary>
        /// Gets the parameter number.
        /// </summary>
        public ushort ParameterNumber { get; private set; }

        /// <summary>
        /// Gets the format of the value.
        /// </summary>
        public uint Format { get; private set; }

        /// <summary>
        /// Gets the value of the parameter.
        /// </summary>
        public ulong Value { get; private set; }

        /// <summary>
        /// Builds the raw parameter from the given bytes.
        /// </summary>
        /// <param name="bytes">The given bytes.</param>
        /// <param name="previousRawParameter">
        /// The previous raw parameter in the collection or null
        /// if this is the first in the collection.
        /// </param>
        public void Build(byte[] bytes, RawParameter previousRawParameter)
        {
            Bytes = bytes;

            // A follow-on record needs a non-null previous parameter; passing null for a follow-on
            // first record throws here.
            if (_isFollowOn)
            {
                Format = ToUInt32(bytes, 1);
                MenuNumber = previousRawParameter.MenuNumber;
                // A follow-on inherits the menu and takes the next parameter number, so after
                // 03.010 it becomes 03.011; the cast wraps 65535 round to 0.
                ParameterNumber = (ushort)(previousRawParameter.ParameterNumber + 1);
                // Only four value bytes are read whatever ValueSize says, so values wider than 32
                // bits lose their upper bytes and Value never exceeds uint range.
                Value = ToUInt32(bytes, 5);
            }
            else
            {
                MenuNumber = ToUInt16(bytes, 1);
                ParameterNumber = ToUInt16(bytes, 3);
                Format = ToUInt32(bytes, 5);
                Value = ToUInt32(bytes, 9);
            }
        }

        /// <summary>
        /// Returns a string representation of this object for debugging purposes.
        /// </summary>
        /// <returns>A string representation of this object for debugging purposes.</returns>
        public override string ToString()
        {
            return string.Format("{0:D2}.{1:D3} = {2} (format: {3})", MenuNumber, ParameterNumber, Value, Format);
        }

        /// <summary>
        /// Returns the specified bytes as a UInt16 in the correct order.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <param name="start">The start index.</param>
        /// <returns>The specified bytes as a UInt16 in the correct order. </returns>
        private ushort ToUInt16(byte[] bytes, int start)
        {
            // The file stores numbers big-endian; the reversed bytes suit BitConverter on a
            // little-endian machine, so bytes 0x01 0x02 read as 258.
            return BitConverter.ToUInt16((from b in bytes.Skip(start).Take(2) select b).Reverse().ToArray(), 0);
        }

        /// <summary>
        /// Returns the specified bytes as a UInt32 in the correct order.
        /// </summary>
        /// <param name="bytes">The bytes.</param>
        /// <param name="start">The start index.</param>
        /// <returns>The specified bytes as a UInt32 in the correct order.</returns>
        private uint ToUInt32(byte[] bytes, int start)
        {
            const int Size = 4;
            var bts = (from b in bytes.Skip(start).Take(Size) select b).Reverse().ToArray();
            // When fewer than four bytes remain the reversed array is padded with zeros at the
            // high end, so a single byte 0x05 reads as 5 rather than throwing.
            Array.Resize(ref bts, Size);
            return BitConverter.ToUInt32(bts, 0);
        }
    }
}
