/*
 * A BinaryWriter, which always writes multi-byte values little-endian, as IsLittleEndian reports,
 * that also carries the offset width the index structures use to size their records.
 */
using System.IO;
using System.Text;

namespace FenveZa.KeypadSupport.StringDatabase
{
    internal sealed class LittleEndianStringDatabaseWriter : BinaryWriter, IStringDatabaseWriter
    {
        public LittleEndianStringDatabaseWriter()
        {
        }

        public LittleEndianStringDatabaseWriter(Stream stream) : base(stream)
        {
        }

        public LittleEndianStringDatabaseWriter(Stream stream, Encoding encoding) : base(stream, encoding)
        {
        }

        public bool IsLittleEndian
        {
            get { return true; }
        }

        public int SizeOfOffsetValues { get; set; }
    }
}
