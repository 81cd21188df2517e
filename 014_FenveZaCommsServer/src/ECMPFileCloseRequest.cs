using System;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Class representing a comms file close request.
    /// </summary>
    public class ECMPFileCloseRequest : ECMPUserRequest
    {
        public Int32 FileDataLength { get; set; }
        public UInt32 CRC { get; set; }
        public Int32 FileHandle { get; set; }

        public ECMPFileCloseRequest()
        {
            FileDataLength = 0;
            CRC = 0;
            FileHandle = 0;
        }

        /// <summary>
        /// Provides the comms bytes for the file close request.
        /// </summary>
        /// <returns>The byte array of comms ready to be sent over the wire.</returns>
        public byte[] ToBytes()
        {
            // 10 bytes: handle (2), data length (4), CRC (4), all big-endian.
            var Data = new byte[10];
            int From = 0;

            // The handle is truncated to 16 bits; a handle above 65535 would be sent modulo 65536.
            ByteManipulators.ToBigEndianBytesUINT16(Data, ref From, (UInt16)FileHandle);
            ByteManipulators.ToBigEndianBytesUINT32(Data, ref From, (UInt32)FileDataLength);
            ByteManipulators.ToBigEndianBytesUINT32(Data, ref From, CRC);

            return Data;
        }

        /// <summary>
        /// Returns a new ECMPFileCloseRequest instance based on the arguments.
        /// </summary>
        /// <param name="FileHandle">The file handle for the file being requested to close.</param>
        /// <param name="FileDataLength">The length of the file being validated by the CRC.</param>
        /// <param name="CRC">The user-calculated CRC.</param>
        /// <returns>The new ECMPFileCloseRequest instance with the arguments set to the relevant properties.</returns>
        public static ECMPFileCloseRequest CreateFileClose(int FileHandle, int FileDataLength, UInt32 CRC)
        {
            return new ECMPFileCloseRequest()
            {
                FileHandle = FileHandle,
                FileDataLength = FileDataLength,
                CRC = CRC
            };
        }
    }

    /// <summary>
    /// Class representing the comms response to a close file.
    /// </summary>
    public class ECMPFileCloseResponse : ECMPUserResponse
    {
        public ECMPFileCloseRequest Request { get; set; }
        public T_FILE_STATUS Status { get; set; }
        public bool OK
        {
            get
            {
                // Besides OK, any status from 100 to 127 counts as success on close.
                return (Status == T_FILE_STATUS.OK) || (((int)Status >= 100) && ((int)Status <= 127));
            }
        }

        public ECMPFileCloseResponse()
        {
            // Defaults to a failure status so an unparsed response never reads as OK.
            Status = T_FILE_STATUS.FAIL_BLOCKED;
        }
        public static ECMPFileCloseResponse CreateFrom(byte[] Frame, int From, int Length)
        {
            var Result = new ECMPFileCloseResponse();

            Result.Status = (T_FILE_STATUS)(sbyte)Frame[From]; From++;

            return Result;
        }
    }
}
