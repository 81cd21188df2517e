using System;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Class to calculate an ethernet style CRC32 value for a cbae doc mimic block
    /// </summary>
    public class CRC32
    {
        /// <summary>
        /// Emuneration of the possible direction of the CRC calculation
        /// </summary>
        public enum T_CRC_DIRECTION
        {
            /// <summary>
            /// Increments from start to end of block
            /// </summary>
            FORWARD_INCREMENT = 1,
            /// <summary>
            /// Runs from end to start of block
            /// </summary>
            REVERSE_INCREMENT = 0
        }

        // constants
        private const uint REVERSE_POLYNOMIAL_AS_UINT32        = 0xEDB88320U;
        /// <summary>
        /// The register starts with all ones and is inverted again at the end. With the reflected
        /// polynomial this gives the Ethernet CRC32, so the empty input gives 0.
        /// </summary>
        private const uint CRC_LFSR_INITIALISATION_VALUE_AS_UINT32 = 0xFFFFFFFFU;

        //! Calculate method
        /*! 
        * Calculate the CRC for a block of data, in a single call
        *
        * Optionally specify a direction. CanChecksums (for example) require
        * you to CRC the data in the reverse order
        * 
        * \param Data the block of data to CRC
        * \param Offset offset into the block
        * \param Length the index one past the last byte to CRC (the end of the block)
        * \param Direction the direction to CRC the bytes
        * \return the result of the CRC calculation 
        */
        public static UInt32 Calculate(
                                byte[] Data,
                                int Offset,
                                int Length,
                                T_CRC_DIRECTION Direction = T_CRC_DIRECTION.FORWARD_INCREMENT
                            )
        {
            // Callers that feed bytes in pieces must follow the same order as here: initialise,
            // feed each byte, then finalise once.
            UInt32 crc = InitialiseCRCValue();

            // Loop around all bytes starting from specified Offset
            for (int i = Offset; i < Length; i++)
            {
                byte CurrentByte;

                if (Direction == T_CRC_DIRECTION.FORWARD_INCREMENT)
                    // Get the byte from the block
                    CurrentByte = Data[i];

                else   // in reverse, get the byte from the end
                    CurrentByte = Data[Length - 1 - (i - Offset)];


                // Feed that byte into the CRC
                crc = FeedByteIntoCRC(crc, CurrentByte);
            }
    
            // Finalise the CRC calculation
            return FinaliseCRCCalculation(crc);
        }

        //! Calculate method
        /*! 
        * Calculate the CRC for a block of data, in a single call
        *
        * Optionally specify a direction. CanChecksums (for example) require
        * you to CRC the data in the reverse order
        * 
        * \param Data the block of data to CRC
        * \param Length the number of bytes of data to CRC
        * \param Direction the direction to CRC the bytes
        * \return the result of the CRC calculation 
        */
        public static UInt32 Calculate(
                                byte[] Data,
                                int Length,
                                T_CRC_DIRECTION Direction = T_CRC_DIRECTION.FORWARD_INCREMENT
                                )
        {
            // Implement the four argument call, with an offset of zero
            return Calculate(Data, 0, Length, Direction);
        } 



        /// <summary>
        /// InitialiseCRCValue method
        /// </summary>
        /// <remarks>
        /// Set CRC register to initialise value in CRC calculation
        /// Conformed to Ethernet Style
        /// </remarks>
        /// <returns>the init value which the crc register will load</returns> 
        public static UInt32 InitialiseCRCValue()
        { 
            // Each new calculation must start from this value. Seeding with zero would give a
            // different checksum.
            return CRC_LFSR_INITIALISATION_VALUE_AS_UINT32;
        }


        /// <summary>
        /// FeedByteIntoCRC method
        /// </summary>
        /// <remarks>
        /// Function to feed in 1 byte of data & compute intermediate CRC register
        /// Conformed to Ethernet Style
        /// </remarks>
        /// <param name="CRC">The current CRC register</param>
        /// <param name="Data">The byte of data to feed in</param>
        /// <returns>The updated CRC</returns> 
        public static UInt32 FeedByteIntoCRC(UInt32 CRC, byte Data)
        {
            return FeedOneByte(CRC, Data);
        }


        /// <summary>
        /// SetCRCOutput method
        /// </summary>
        /// <remarks>
        /// Posts process the result of the CRC calculation
        /// Conform Ethernet Style
        /// </remarks>
        /// <param name="CRC">The CRC register to post process</param>
        /// <returns>The CRC after post processing</returns>
        public static UInt32 FinaliseCRCCalculation(UInt32 CRC)
        {
            // invert the result
            return ~CRC;
        }
 
        /// <summary>
        /// FeedOneByte method
        /// </summary> 
        /// <remarks>
        /// Function to feed in 1 byte of data & compute intermediate CRC register
        /// Conformed to Ethernet Style
        /// </remarks>
        /// <param name="CRCIn">The current CRC registers</param>
        /// <param name="Data">The byte of data to feed in</param>
        /// <returns>The updated CRC</returns>
        private static UInt32 FeedOneByte(UInt32 CRCIn, byte Data)
        {
            // The & binds before the ^, so only the low byte of the register is mixed with the
            // data byte. The upper 24 bits are folded back in below.
            UInt32 Temp =  (CRCIn & 0xFF ^ Data);      //note 8-bit masking
            const byte LoopCount = 8;      //number of bits in a byte
            // iterate over the bits in the byte we are feeding in
            for (byte ByteLoop = LoopCount; ByteLoop > 0; ByteLoop--)
            {
                // If the low bit is set, the polynomial is XORed in after the right shift. Eight
                // of these steps handle one byte, least significant bit first, as the reflected
                // Ethernet CRC does.
                if ((Temp & 0x01) == 0x01)
                {
                    // Shift right one place and EOR with polynomial
                    Temp = ((Temp >> 1) ^ REVERSE_POLYNOMIAL_AS_UINT32);
                }
                else
                {
                    Temp = (Temp >> 1);
                }

            }

            // Shift CRC right by 8 bits
            CRCIn = (CRCIn >> 8);
            // EOR
            CRCIn  ^= Temp;
            return CRCIn;
        }
 
    }
    
}
