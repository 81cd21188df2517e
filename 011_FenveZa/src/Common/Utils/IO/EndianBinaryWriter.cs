/*
 * Writes 16-, 32- and 64-bit integers in the byte order chosen when the writer is built, with
 * big-endian as the default. The order is kept in one field, set only by the constructor and read
 * by every override. On the LittleEndian path each override hands the value to BinaryWriter, which
 * writes little-endian. On any other path it builds a byte array with the most significant byte
 * first and passes it to Write(byte[]). Writes of other types go to BinaryWriter unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace FenveZa.Common.Utils.IO
{
    /// <summary>
    /// A BinaryWriter that writes integers big-endian by default. Writes of float, double and other
    /// types that are not overridden stay little-endian.
    /// </summary>
    public class EndianBinaryWriter : BinaryWriter
    {
        /// <summary>
        /// The stream goes to BinaryWriter, so flushing, closing and disposing follow the base
        /// class; byteOrder decides the path taken by every integer override.
        /// </summary>
        public EndianBinaryWriter(Stream s, ByteOrder byteOrder)
            : base(s)
        {
            _buffer = new byte[16];
            _byteOrder = byteOrder;
        }

        /// <summary>
        /// Callers that give no order get BigEndian, so 1 written as an int comes out as 00 00 00
        /// 01.
        /// </summary>
        public EndianBinaryWriter(Stream s)
            : this(s, ByteOrder.BigEndian)
        {

        }

        [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "0", Justification = "Existing code")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Existing code")]
        public override void Write(short value)
        {
            // Only the exact value LittleEndian takes the base path; any other ByteOrder value is
            // written most significant byte first.
            if (_byteOrder == ByteOrder.LittleEndian)
            {
                base.Write(value);
                return;
            }

            byte[] b = new byte[2];
            // The short is widened to int and shifted with its sign kept, and the byte cast keeps
            // only the low 8 bits, so -2 (0xFFFE) is written as FF FE and 0x1234 as 12 34.
            b[0] = (byte)(value >> 8);
            b[1] = (byte)(value & 0xFF);
            // Goes through Write(byte[]), which writes the bytes as they are, so the order set
            // above is kept.
            this.Write(b);
        }

        [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "0", Justification = "Existing code")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Existing code")]
        public override void Write(ushort value)
        {
            if (_byteOrder == ByteOrder.LittleEndian)
            {
                base.Write(value);
                return;
            }

            byte[] b = new byte[2];
            // Same layout as the short overload with no sign to carry: 65535 gives FF FF.
            b[0] = (byte)(value >> 8);
            b[1] = (byte)(value & 0xFF);
            this.Write(b);
        }

        [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "0", Justification = "Existing code")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Existing code")]
        public override void Write(int value)
        {
            if (_byteOrder == ByteOrder.LittleEndian)
            {
                base.Write(value);
                return;
            }

            byte[] b = new byte[4];
            // Bytes run from most to least significant: 0x01020304 gives 01 02 03 04, and -1 gives
            // FF FF FF FF because each cast drops the sign-extended upper bits.
            b[0] = (byte)(value >> 24);
            b[1] = (byte)(value >> 16);
            b[2] = (byte)(value >> 8);
            b[3] = (byte)(value & 0xFF);
            this.Write(b);
        }

        [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "0", Justification = "Existing code")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Existing code")]
        public override void Write(uint value)
        {
            if (_byteOrder == ByteOrder.LittleEndian)
            {
                base.Write(value);
                return;
            }

            byte[] b = new byte[4];
            // Same layout as the int overload, so a uint and an int with the same bit pattern
            // produce the same four bytes.
            b[0] = (byte)(value >> 24);
            b[1] = (byte)(value >> 16);
            b[2] = (byte)(value >> 8);
            b[3] = (byte)(value & 0xFF);
            this.Write(b);
        }

        [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "0", Justification = "Existing code")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Existing code")]
        public override void Write(long value)
        {
            if (_byteOrder == ByteOrder.LittleEndian)
            {
                base.Write(value);
                return;
            }

            // GetBytes gives host order, and it is reversed every time, which gives big-endian
            // only on little-endian hosts.
            byte[] b = System.BitConverter.GetBytes(value);
            System.Array.Reverse(b);
            this.Write(b);
        }

        [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "0", Justification = "Existing code")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Existing code")]
        public override void Write(ulong value)
        {
            if (_byteOrder == ByteOrder.LittleEndian)
            {
                base.Write(value);
                return;
            }

            // Same steps as the long overload: on a little-endian host, 1 comes from GetBytes as
            // 01 followed by seven 00 bytes and is written as seven 00 bytes followed by 01.
            byte[] b = System.BitConverter.GetBytes(value);
            System.Array.Reverse(b);
            this.Write(b);
        }

        #region Private methods and members

        private byte[] _buffer;
        /// <summary>
        /// Set only by the constructor and never changed, so one writer cannot mix byte orders
        /// between calls.
        /// </summary>
        private ByteOrder _byteOrder;

        #endregion
    }
}
