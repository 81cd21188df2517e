/*
 * Encodes a file write as a big-endian handle, a big-endian data length and the data bytes, and
 * parses the reply into a single status. TimeoutMs uses a positive OverridingTimeout and otherwise
 * the file-write timeout. The response is OK only for T_FILE_STATUS.OK; the default failure status
 * keeps an unparsed response from reading as OK.
 */
using System;
using System.Linq;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Class representing a file write request to comms.
    /// </summary>
    internal class ECMPFileWriteMessageRequest : ECMPMessageRequestBase
    {
        public int FileHandle { get; set; }
        public byte[] DataToWrite { get; set; }

        /// <summary>
        /// This is the fixed header size: two handle bytes plus two length bytes, not counting the
        /// data.
        /// </summary>
        public static int RequestLength => 2 + 2;

        public ECMPFileWriteMessageRequest()
        {
            FileHandle = 0;
            DataToWrite = null;
        }

        internal override byte[] ToBytes()
        {
            int DataToWriteLength = 0;


            // Null data is treated as a zero-length write, giving a 4-byte frame with a length
            // field of 0.
            if (DataToWrite != null)
            {
                DataToWriteLength = DataToWrite.Length;
            }

            // The buffer is the header plus the data; 10 data bytes give a 14-byte frame.
            byte[] FileWriteData = new byte[4 + DataToWriteLength];
            int From = 0;


            ByteManipulators.ToBigEndianBytesUINT16(FileWriteData, ref From, (UInt16)FileHandle);
            // The length is cast to UInt16, so the field carries only the low 16 bits of the array
            // length.
            ByteManipulators.ToBigEndianBytesUINT16(FileWriteData, ref From, (UInt16)DataToWriteLength);
            for (int i = 0; i < DataToWriteLength; i++)
            {
                FileWriteData[From] = DataToWrite[i];
                From++;
            }

            return FileWriteData;
        }

        public static ECMPFileWriteMessageRequest CreateFileWrite(int FileHandle, byte[] Data)
        {
            return new ECMPFileWriteMessageRequest()
            {
                FileHandle = FileHandle,
                DataToWrite = Data,
            };
        }

        public override ECMPMessageRequestBase.T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_FILE_WRITE_MESSAGE_ID;
        }

        public override int TimeoutMs()
        {
            // Zero or a negative override means unset, so the configured write timeout applies.
            if (OverridingTimeout > 0)
            {
                return OverridingTimeout;
            }
            else
            {
                return Timeouts().FileWriteTimeout;
            }
        }
    }

    /// <summary>
    /// Class representing a file write response from comms.
    /// </summary>
    internal class ECMPFileWriteMessageResponse : ECMPMessageResponseBase
    {
        public T_FILE_STATUS Status { get; set; }
        public bool OK
        {
            get
            {
                return Status == T_FILE_STATUS.OK;
            }
        }

        public ECMPFileWriteMessageResponse()
        {
            Status = T_FILE_STATUS.FAIL_BLOCKED;
        }

        public static ECMPFileWriteMessageResponse CreateFrom(byte[] Frame, int From, int Length)
        {
            var Result = new ECMPFileWriteMessageResponse();

            Result.Status = (T_FILE_STATUS)(sbyte)Frame[From]; From++;

            return Result;
        }
    }
}
