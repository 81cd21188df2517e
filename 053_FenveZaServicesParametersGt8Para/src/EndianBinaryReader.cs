/*
 * Extends BinaryReader so that its numeric reads can decode big-endian data, which is the order
 * used when none is given. Each override hands little-endian reads straight to the base reader.
 * Otherwise it fills a private 16-byte buffer from the underlying stream through
 * InternalFillBuffer and builds the value from the most significant byte first. Integers are
 * assembled by shifting, while floating-point values reverse the buffered bytes and pass them to
 * BitConverter. Every read shares that one buffer, so reads on one instance must not run at the
 * same time.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace FenveZa.Services.Parameters.Gt8ParameterFile
{
    public class EndianBinaryReader : BinaryReader
    {
        /// <summary>
        /// The 16-byte buffer covers the largest value read here, which is 8 bytes, and
        /// InternalFillBuffer rejects any request larger than the buffer.
        /// </summary>
        public EndianBinaryReader(Stream s, ByteOrder byteOrder)
            : base(s)
        {
            _buffer = new byte[16];
            _byteOrder = byteOrder;
        }

        /// <summary>
        /// Without an explicit byte order, the reader treats the data as big-endian.
        /// </summary>
        public EndianBinaryReader(Stream s)
            : this(s, ByteOrder.BigEndian)
        {

        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Existing code")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Existing code")]
        public override short ReadInt16()
        {
            // BinaryReader itself reads little-endian, so data in that order needs no conversion.
            if (_byteOrder == ByteOrder.LittleEndian)
                return base.ReadInt16();

            // The stream read is repeated until the requested bytes arrive. A short read at the end
            // of the stream throws instead of leaving old bytes in the buffer.
            InternalFillBuffer(2);
            // Example: bytes 0x12 0x34 give 0x1234. Bytes 0xFF 0xFE give 0xFFFE, which the cast to
            // short turns into -2.
            return (short)(_buffer[0] << 8 | _buffer[1]);
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Existing code")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Existing code")]
        public override ushort ReadUInt16()
        {
            if (_byteOrder == ByteOrder.LittleEndian)
                return base.ReadUInt16();

            InternalFillBuffer(2);
            return (ushort)(_buffer[0] << 8 | _buffer[1]);
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Existing code")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Existing code")]
        public override int ReadInt32()
        {
            if (_byteOrder == ByteOrder.LittleEndian)
                return base.ReadInt32();

            InternalFillBuffer(4);
            // Example: bytes 0x00 0x00 0x01 0x02 give 258. A first byte of 0x80 or more lands in
            // the sign bit, so the result is negative.
            return (_buffer[0] << 24 | _buffer[1] << 16 | _buffer[2] << 8 | _buffer[3]);
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Existing code")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Existing code")]
        public override uint ReadUInt32()
        {
            if (_byteOrder == ByteOrder.LittleEndian)
                return base.ReadUInt32();

            InternalFillBuffer(4);
            // Each byte is widened to uint before the shift, so a first byte of 0x80 yields
            // 2147483648 rather than a negative int.
            return ((uint)_buffer[0] << 24 | (uint)_buffer[1] << 16 | (uint)_buffer[2] << 8 | _buffer[3]);
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Existing code")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Existing code")]
        public override long ReadInt64()
        {
            if (_byteOrder == ByteOrder.LittleEndian)
                return base.ReadInt64();

            InternalFillBuffer(8);

            // The eight bytes are read as two big-endian halves: h comes from bytes 0 to 3 and l
            // from bytes 4 to 7.
            uint h = (uint)((uint)_buffer[0] << 24 | (uint)_buffer[1] << 16 | (uint)_buffer[2] << 8 | _buffer[3]);
            uint l = (uint)((uint)_buffer[4] << 24 | (uint)_buffer[5] << 16 | (uint)_buffer[6] << 8 | _buffer[7]);

            // h is cast to long before the shift, so its bits are kept above bit 31. l is
            // unsigned, so ORing it in cannot sign-extend into the upper half.
            return (long)h << 32 | l;
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Existing code")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Existing code")]
        public override ulong ReadUInt64()
        {
            if (_byteOrder == ByteOrder.LittleEndian)
                return base.ReadUInt64();

            InternalFillBuffer(8);

            uint h = (uint)((uint)_buffer[0] << 24 | (uint)_buffer[1] << 16 | (uint)_buffer[2] << 8 | _buffer[3]);
            uint l = (uint)((uint)_buffer[4] << 24 | (uint)_buffer[5] << 16 | (uint)_buffer[6] << 8 | _buffer[7]);

            return (ulong)h << 32 | l;
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Existing code")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Existing code")]
        public override double ReadDouble()
        {
            if (_byteOrder == ByteOrder.LittleEndian)
                return base.ReadDouble();

            InternalFillBuffer(8);

            // Reversing puts the big-endian bytes into the low-byte-first order that BitConverter
            // reads on a little-endian host.
            System.Array.Reverse(_buffer, 0, 8);
            return System.BitConverter.ToDouble(_buffer, 0);
        }

        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "Existing code")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Existing code")]
        public override float ReadSingle()
        {
            if (_byteOrder == ByteOrder.LittleEndian)
                return base.ReadSingle();

            InternalFillBuffer(4);

            // This follows the same reversal as ReadDouble, over 4 bytes.
            System.Array.Reverse(_buffer, 0, 4);
            return System.BitConverter.ToSingle(_buffer, 0);
        }

        #region Private methods and members

        /// <summary>
        /// Reads exactly numBytes into the start of _buffer. Stream.Read may return fewer bytes
        /// than requested, so the loop keeps reading from the offset reached so far. A return of 0
        /// means the stream has ended and raises EndOfStreamException. A request of 0 or fewer
        /// bytes, or of more bytes than the buffer holds, throws ArgumentException.
        /// </summary>
        private void InternalFillBuffer(int numBytes)
        {
            if (numBytes > _buffer.Length || numBytes <= 0)
                throw new System.ArgumentException("numBytes");

            int offset = 0;
            while (offset < numBytes)
            {
                int read = this.BaseStream.Read(_buffer, offset, numBytes - offset);
                if (read == 0)
                    throw new EndOfStreamException();
                offset += read;
            }
        }

        private byte[] _buffer;
        private ByteOrder _byteOrder;

        #endregion
    }
}
