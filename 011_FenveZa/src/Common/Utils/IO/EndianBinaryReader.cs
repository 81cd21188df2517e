/*
 * A BinaryReader that reads multi-byte numbers in a chosen byte order, big-endian by default. In
 * little-endian mode each override defers to BinaryReader; in big-endian mode it fills a shared
 * buffer straight from the base stream and assembles the value most significant byte first.
 * ReadStruct reads a marshalled struct the same way, reversing each field's bytes in big-endian
 * mode.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace FenveZa.Common.Utils.IO
{
    /// <summary>
    /// EndianBinaryReader class
    /// </summary>
    public class EndianBinaryReader : BinaryReader
    {
        /// <summary>
        /// Scratch space reused by every big-endian read, which caps a single read, ReadStruct
        /// included, at 16 bytes.
        /// </summary>
        private readonly byte[] _buffer;
        private readonly ByteOrder _byteOrder;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="s">Input stream</param>
        /// <param name="byteOrder">Byte ordering (little endian or big endian)</param>
        public EndianBinaryReader(Stream s, ByteOrder byteOrder)
            : base(s)
        {
            _buffer = new byte[16];
            _byteOrder = byteOrder;
        }

        public EndianBinaryReader(Stream s)
            : this(s, ByteOrder.BigEndian)
        {

        }

        public override short ReadInt16()
        {
            if (_byteOrder == ByteOrder.LittleEndian)
                return base.ReadInt16();
            
            InternalFillBuffer(2);
            // Bytes FF FE give -2, since the short cast keeps the sign bit.
            return (short) ((_buffer[0] << 8) | _buffer[1]);
        }
        public override ushort ReadUInt16()
        {
            if (_byteOrder == ByteOrder.LittleEndian)
                return base.ReadUInt16();
            
            InternalFillBuffer(2);
            return (ushort) ((_buffer[0]<<8) | _buffer[1]);
        }

        public override int ReadInt32()
        {
            if (_byteOrder == ByteOrder.LittleEndian)
                return base.ReadInt32();

            InternalFillBuffer(4);
            return (_buffer[0] << 24) | (_buffer[1] << 16) | (_buffer[2] << 8) | _buffer[3];
        }
        public override uint ReadUInt32()
        {
            if (_byteOrder == ByteOrder.LittleEndian)
                return base.ReadUInt32();

            InternalFillBuffer(4);
            // The casts to uint before shifting keep a high first byte from making the value
            // negative.
            return ((uint)_buffer[0] << 24) | ((uint)_buffer[1] << 16) | ((uint) _buffer[2] << 8) | _buffer[3];
        }
        public override long ReadInt64()
        {
            if (_byteOrder == ByteOrder.LittleEndian)
                return base.ReadInt64();

            InternalFillBuffer(8);
            // The high word is an int, so the long cast sign-extends it before the shift; the low
            // word is a uint, so OR-ing it adds no sign bits: 00 00 00 01 00 00 00 02 gives
            // 0x100000002.
            var high = (_buffer[0] << 24) | (_buffer[1] << 16) | (_buffer[2] << 8) | _buffer[3];
            var low = ((uint)_buffer[4] << 24) | ((uint)_buffer[5] << 16) | ((uint)_buffer[6] << 8) | _buffer[7];
            return ((long)high << 32) | low;
        }
        public override ulong ReadUInt64()
        {
            if (_byteOrder == ByteOrder.LittleEndian)
                return base.ReadUInt64();

            InternalFillBuffer(8);
            var high = (_buffer[0] << 24) | (_buffer[1] << 16) | (_buffer[2] << 8) | _buffer[3];
            var low = ((uint)_buffer[4] << 24) | ((uint)_buffer[5] << 16) | ((uint)_buffer[6] << 8) | _buffer[7];
            // The sign-extended high word is shifted left by 32, so the extended bits fall off the
            // top and only its 32 bits remain.
            return ((ulong)high << 32) | low;
        }
        public override double ReadDouble()
        {
            if (_byteOrder == ByteOrder.LittleEndian)
                return base.ReadDouble();

            InternalFillBuffer(8);
            // The big-endian bytes are reversed into the low-byte-first order that BitConverter
            // reads on a little-endian host.
            Array.Reverse(_buffer, 0, 8);
            return BitConverter.ToDouble(_buffer, 0);
        }
        public override float ReadSingle()
        {
            if (_byteOrder == ByteOrder.LittleEndian)
                return base.ReadSingle();

            InternalFillBuffer(4);
            Array.Reverse(_buffer, 0, 4);
            return BitConverter.ToSingle(_buffer, 0);
        }

        public uint ReadUInt24()
        {
            var bytes = new byte[3];
            // Goes through Read rather than InternalFillBuffer; bytes that Read does not fill stay
            // zero.
            Read(bytes, 0, 3);
            return _byteOrder != ByteOrder.LittleEndian ? (uint)(bytes[0] << 16 | bytes[1] << 8 | bytes[2]) : (uint)(bytes[2] << 16 | bytes[1] << 8 | bytes[0]);
        }

        public int ReadInt24()
        {
            var bytes = new byte[3];
            Read(bytes, 0, 3);

            // Shifting left by 8 and then arithmetically right by 8 copies bit 23 into the top
            // byte, so FF FF FE gives -2 and 7F FF FF gives 8388607.
            return _byteOrder != ByteOrder.LittleEndian ? ((bytes[0] << 16 | bytes[1] << 8 | bytes[2]) << 8) >> 8 : ((bytes[2] << 16 | bytes[1] << 8 | bytes[0]) << 8) >> 8;
        }

        public T ReadStruct<T>() where T : struct
        {
            var size = Marshal.SizeOf(typeof(T));
            // A struct larger than the 16-byte buffer makes this throw.
            InternalFillBuffer(size);
            
            if (_byteOrder == ByteOrder.BigEndian)
            {
                foreach (FieldInfo fi in typeof (T).GetFields())
                {
                    var t = fi.FieldType;
                    if (!fi.IsStatic && t != typeof(string))
                    {
                        var offset = Marshal.OffsetOf(typeof (T), fi.Name).ToInt32();
                        if (t.IsEnum)
                            t = Enum.GetUnderlyingType(t);
                        // Reverses each field's bytes in place at its marshalled offset; an enum
                        // uses its underlying type's size, and a nested struct field is reversed
                        // as one block.
                        Array.Reverse(_buffer, offset, Marshal.SizeOf(t));
                    }
                }
            }
            
            var buff = Marshal.AllocHGlobal(size);
            Marshal.Copy(_buffer, 0, buff, size);
            var obj = (T)Marshal.PtrToStructure(buff, typeof(T));
            // PtrToStructure has already copied the data, so the unmanaged buffer can be freed.
            Marshal.FreeHGlobal(buff);
            return obj;
        }
        
        private void InternalFillBuffer(int numBytes)
        {
            // Rejects zero, negative and over-16 sizes before touching the stream.
            if (numBytes <= 0 || numBytes > _buffer.Length)
                throw new ArgumentException("numBytes");
            // Reads straight from BaseStream. Each call overwrites what the previous one left in
            // the buffer. A stream that ends first throws, as BinaryReader's own reads do.
            int read = 0;
            while (read < numBytes)
            {
                // Read may return fewer bytes than asked, so the loop keeps reading into the next
                // free position.
                int count = BaseStream.Read(_buffer, read, numBytes - read);
                if (count == 0)
                    throw new EndOfStreamException();
                read += count;
            }
        }
    }
}
