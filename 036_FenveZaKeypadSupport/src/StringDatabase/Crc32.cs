using System;
using System.IO;

namespace FenveZa.KeypadSupport.StringDatabase
{
    /// <summary>
    /// CRC-32 (reflected polynomial 0xEDB88320, start 0xFFFFFFFF, final inversion) of a stretch
    /// of a stream; "123456789" gives 0xCBF43926.
    /// </summary>
    internal class Crc32
    {
        public uint Crc { get; private set; }

        /// <summary>
        /// Calculates the CRC of count bytes from position start; the stream is left after them.
        /// </summary>
        public void FromStream(Stream stream, int count, int start)
        {
            if (stream == null) throw new ArgumentNullException("stream");

            stream.Seek(start, SeekOrigin.Begin);
            uint crc = 0xFFFFFFFF;
            for (int i = 0; i < count; i++)
            {
                int b = stream.ReadByte();
                if (b < 0) throw new EndOfStreamException();

                crc ^= (uint)b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            Crc = ~crc;
        }
    }
}
