namespace FenveZa.Common.Utils
{
    /// <summary>
    /// Bitwise CRC-32 with reflected polynomial 0xEDB88320, initial value 0xFFFFFFFF and a final
    /// inversion. In forward order the nine ASCII bytes "123456789" give 0xCBF43926.
    /// </summary>
    public class CRC32
    {
        public enum CrcDirection
        {
            Reverse = 0,
            Forward = 1
        } 

        //! 32 bit polynomial, reverse bit order. Each CRC error detecting algorithm
        //! shall be selected according to the designers requirements, even if the 
        //! processing fails to detect 2 erroneous bits.
        private const uint ReversePolynomialAsUint32 = 0xEDB88320U;

        //! This is the value used to initialise the Crc value before feeding data into
        //! the calculation, which is equivalent to the Linear Feedback Shift Register
        //! (LFSR) in hardware
        private const uint CrcLfsrInitialisationValueAsUint32 = 0xFFFFFFFF;

        /// <summary>
        /// Calculates the CRC32 used in Ethernet using a feedback shift register and an exor.
        /// </summary>
        /// <remarks>WARNING: each CRC error detecting algorithm shall be selected according to
        /// the designers requirements, even if this version of CRC32 fails to detect
        /// 2 erroneous bits in the data.</remarks>
        /// <remarks>To enable the same algorithm to be implemented in hardware and software
        /// the direction of data input can be either 0 or 1.</remarks>
        public static uint Calculate(byte[] data, int offset, int end, CrcDirection direction = CrcDirection.Forward)
        {
            uint crc = InitialiseCrcValue();

            // end is exclusive. Reverse feeds the bytes from end - 1 down to offset.
            for (int i = offset; i < end; i++)
            {
                byte data_i;

                if (direction == CrcDirection.Forward)
                {
                    data_i = data[i];
                }
                else
                {
                    data_i = data[(end - 1) - (i - offset)];
                }

                crc = FeedByteIntoCrc(crc, data_i);

            }

            crc = FinaliseCrcCalculation(crc);

            return crc;
        }

        public static uint Calculate(byte[] data, int length, CrcDirection direction = CrcDirection.Forward)
        {
            return Calculate(data, 0, length, direction);
        }

        /// <summary>
        /// Initialise once, feed each byte, then finalise once: this reproduces Calculate for data
        /// that arrives in chunks.
        /// </summary>
        public static uint InitialiseCrcValue()
        {
            return CrcLfsrInitialisationValueAsUint32;
        }
        public static uint FeedByteIntoCrc(uint crc, byte data)
        {
            return FeedOneByte(crc, data);
        }
        public static uint FinaliseCrcCalculation(uint crc)
        {
            return ~crc;
        }

        private static uint FeedOneByte(uint crcIn, byte data)
        {
            uint crcOut;

            // Mixes the next byte into the low eight bits and shifts them out one bit at a time.
            // The result is then combined with the remaining 24 bits of the CRC.
            uint mux = (crcIn & 0xFF) ^ data;

            for (byte i = 8; i > 0; i--)
            {
                bool doXor = (mux & 1) == 1;
                if (doXor)
                {
                    mux = (mux >> 1) ^ ReversePolynomialAsUint32;
                }
                else
                {
                    mux >>= 1;
                }
            }

            crcOut = (crcIn >> 8) ^ mux;

            return crcOut;
        }
    }

}
