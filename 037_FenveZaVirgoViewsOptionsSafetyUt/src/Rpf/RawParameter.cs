/*
 * Decodes one parameter record from a raw byte stream. The constructor reads only the leading byte
 * to learn the record length, so the caller can slice out the record. Build then reads big-endian
 * fields from that slice. A follow-on record omits menu and parameter numbers and takes them from
 * the previously built record, so records must be built in stream order.
 */
using System;
using System.Linq;

namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Rpf
{
    public class RawParameter
    {
        #region Member variables
        private readonly bool _isFollowOn;
        #endregion

        #region Constructor
        /// <summary>
        /// Bit 7 marks a follow-on record and bits 0 to 6 give the value size. So 0x84 is a
        /// follow-on with 4 value bytes, 9 in all, and 0x02 is a full record of 11 bytes.
        /// </summary>
        public RawParameter(byte followOnAndSize)
        {
            _isFollowOn = (followOnAndSize & 0x80) == 0x80;
            ValueSize = followOnAndSize & 0x7F;

            if (_isFollowOn)
            {
                ByteCount = 5 + ValueSize;
            }
            else
            {
                ByteCount = 9 + ValueSize;
            }
        }
        #endregion

        public int ByteCount { get; private set; }
        public byte[] Bytes { get; private set; }
        public int StartIndex { get; set; }
        public int ValueSize { get; private set; }
        public ushort MenuNumber { get; private set; }
        public ushort ParameterNumber { get; private set; }
        public uint Format { get; private set; }
        public ulong Value { get; private set; }

        #region Methods
        public void Build(byte[] bytes, RawParameter previousRawParameter)
        {
            Bytes = bytes;

            if (_isFollowOn)
            {
                Format = ToUInt32(bytes, 1);

                MenuNumber = previousRawParameter.MenuNumber;
                ParameterNumber = (ushort)(previousRawParameter.ParameterNumber + 1);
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

        public override string ToString()
        {
            return string.Format("{0:D2}.{1:D3} = {2} (format: {3})", MenuNumber, ParameterNumber, Value, Format);
        }
        #endregion

        #region Private methods
        private ushort ToUInt16(byte[] bytes, int start)
        {
            var byteCount = 2;
            return BitConverter.ToUInt16(bytes.Skip(start).Take(byteCount).Reverse().ToArray(), 0);
        }

        /// <summary>
        /// Reversing turns big-endian bytes into the order BitConverter reads on a little-endian
        /// host. When only two bytes remain, [a, b] becomes [b, a, 0, 0], still read as a*256+b.
        /// </summary>
        private uint ToUInt32(byte[] bytes, int start)
        {
            var byteCount = 4;

            var subBytes = bytes.Skip(start).Take(byteCount).Reverse().ToArray();
            Array.Resize(ref subBytes, byteCount);

            return BitConverter.ToUInt32(subBytes, 0);
        }
        #endregion
    }
}
