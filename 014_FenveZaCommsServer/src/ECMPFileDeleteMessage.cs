/*
 * Builds file-delete requests as a two-byte big-endian handle and parses the reply into a single
 * status. The request takes its timeout from the file-delete entry of Timeouts(). The response
 * counts as OK only for T_FILE_STATUS.OK, unlike the open and read responses, which also accept
 * the end-of-file and more-data statuses.
 */
using System;
using System.Linq;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Class representing a file delete request to comms.
    /// </summary>
    internal class ECMPFileDeleteMessageRequest : ECMPMessageRequestBase
    {
        public int FileHandle { get; set; }

        public ECMPFileDeleteMessageRequest()
        {
            FileHandle = 0;
        }

        internal override byte[] ToBytes()
        {
            byte[] Request = new byte[2];
            int From = 0;


            // The handle is cast to UInt16, so in an unchecked context only its low 16 bits reach
            // the wire; a handle of 65537 is sent as 1.
            ByteManipulators.ToBigEndianBytesUINT16(Request, ref From, (UInt16)FileHandle);

            return Request;
        }

        public static ECMPFileDeleteMessageRequest CreateFileDelete(int FileHandle)
        {
            return new ECMPFileDeleteMessageRequest()
            {
                FileHandle = FileHandle
            };
        }

        public override ECMPMessageRequestBase.T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_FILE_DELETE_MESSAGE_ID;
        }

        public override int TimeoutMs()
        {
            return Timeouts().FileDeleteTimeout;
        }
    }

    /// <summary>
    /// Class representing a file delete response from comms.
    /// </summary>
    internal class ECMPFileDeleteMessageResponse : ECMPMessageResponseBase
    {
        public T_FILE_STATUS Status { get; set; }
        public bool OK
        {
            get
            {
                return Status == T_FILE_STATUS.OK;
            }
        }

        public ECMPFileDeleteMessageResponse()
        {
            // The default is a failure status, so a response that CreateFrom never fills in reads
            // as not OK.
            Status = T_FILE_STATUS.FAIL_BLOCKED;
        }

        public static ECMPFileDeleteMessageResponse CreateFrom(byte[] Frame, int From, int Length)
        {
            var Result = new ECMPFileDeleteMessageResponse();

            // Casting through sbyte keeps negative status codes negative, so byte 0xFF maps to -1
            // rather than 255.
            Result.Status = (T_FILE_STATUS)(sbyte)Frame[From]; From++;

            return Result;
        }
    }
}
