using System;
using System.IO;
using FenveZa.Common.Utils;

namespace FenveZa.KeypadSupport.StringDatabase
{
    /// <summary>
    /// The core CRC-32 (FenveZa.Common.Utils.CRC32) of a stretch of a stream.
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
            uint crc = CRC32.InitialiseCrcValue();
            for (int i = 0; i < count; i++)
            {
                int b = stream.ReadByte();
                if (b < 0) throw new EndOfStreamException();

                crc = CRC32.FeedByteIntoCrc(crc, (byte)b);
            }
            Crc = CRC32.FinaliseCrcCalculation(crc);
        }
    }
}
