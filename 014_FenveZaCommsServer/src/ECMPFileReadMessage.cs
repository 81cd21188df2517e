/*
 * Wraps a file read request as a comms message and parses the reply. TimeoutMs prefers a positive
 * OverridingTimeout over the configured file-read timeout. The reply frame is a signed status
 * byte, a big-endian UInt16 byte count, and then that many data bytes copied into BytesRead.
 */
using System;
using System.Linq;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Class representing a file read request to comms.
    /// </summary>
    internal class ECMPFileReadMessageRequest : ECMPMessageRequestBase
    {
        public ECMPFileReadRequest Request { get; set; }
        internal override byte[] ToBytes()
        {
            return Request.ToBytes();
        }
        public override ECMPMessageRequestBase.T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_FILE_READ_MESSAGE_ID;
        }

        public override int TimeoutMs()
        {
            // Zero or a negative value means no override has been set, so the configured timeout
            // applies.
            if (OverridingTimeout > 0)
            {
                return OverridingTimeout;
            }
            else
            {
                return Timeouts().FileReadTimeout;
            }
        }
    }

    /// <summary>
    /// Class representing a response to a file read request from comms.
    /// </summary>
    internal class ECMPFileReadMessageResponse : ECMPMessageResponseBase
    {
        public ECMPFileReadResponse Response { get; set; }

        public ECMPFileReadMessageResponse()
        {
            Response = new ECMPFileReadResponse();
        }
        public static ECMPFileReadMessageResponse CreateFrom(byte[] Frame, int From, int Length)
        {
            var Result = new ECMPFileReadResponse();
            UInt16 ActualBytesRead;

            Result.Status = (T_FILE_STATUS)(sbyte)Frame[From]; From++;
            // The count comes from the frame itself; the Length argument is not consulted.
            ByteManipulators.FromBigEndianBytesUINT16(Frame, ref From, out ActualBytesRead);
            // A zero count yields an empty array rather than null, so callers can read
            // BytesRead.Length after a parse.
            if (ActualBytesRead != 0)
            {
                Result.BytesRead = new byte[ActualBytesRead];
                for (int i = 0; i < ActualBytesRead; i++)
                {
                    Result.BytesRead[i] = Frame[From];
                    From++;
                }
            }
            else
            {
                Result.BytesRead = new byte[] { };
            }

            return new ECMPFileReadMessageResponse() { Response = Result };
        }
    }
}
