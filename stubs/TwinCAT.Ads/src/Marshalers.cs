// Stand-in for TwinCAT.TypeSystem's string marshalling (Beckhoff TwinCAT.Ads, not served): a string
// is written as its bytes in the given encoding followed by a zero terminator.
namespace TwinCAT.TypeSystem
{
    using System;
    using System.Text;

    public static class StringMarshaler
    {
        public static Encoding DefaultEncoding { get; } = Encoding.Default;
    }

    public class PrimitiveTypeMarshaler
    {
        private readonly Encoding _encoding;

        public PrimitiveTypeMarshaler(Encoding encoding)
        {
            _encoding = encoding;
        }

        /// <summary>Bytes needed for a string of strLen characters and its terminator.</summary>
        public int MarshalSize(int strLen) => _encoding.GetMaxByteCount(strLen) + 1;

        /// <summary>Writes the string and its terminator; returns the bytes written.</summary>
        public int Marshal(string value, Span<byte> destination)
        {
            byte[] bytes = _encoding.GetBytes(value);
            bytes.AsSpan().CopyTo(destination);
            destination[bytes.Length] = 0;
            return bytes.Length + 1;
        }
    }
}
