/*
 * Wraps an ECMPFileCloseRequest as a comms message and turns a close reply frame back into a
 * response. The request takes its bytes from the inner request and its timeout from the file-close
 * entry of Timeouts(); the response reads a single status byte at From and nothing more.
 */
using System.Linq;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Class representing a file close request to comms.
    /// </summary>
    internal class ECMPFileCloseMessageRequest : ECMPMessageRequestBase
    {
        public ECMPFileCloseRequest Request { get; set; }

        public ECMPFileCloseMessageRequest()
        {
            // Creating the inner request here lets ToBytes be called without setting Request
            // first; its handle, length and CRC then all start at zero.
            Request = new ECMPFileCloseRequest();
        }

        internal override byte[] ToBytes()
        {
            return Request.ToBytes();
        }

        public override ECMPMessageRequestBase.T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_FILE_CLOSE_MESSAGE_ID;
        }

        public override int TimeoutMs()
        {
            return Timeouts().FileCloseTimeout;
        }
    }

    /// <summary>
    /// Class representing a close file response from comms.
    /// </summary>
    internal class ECMPFileCloseMessageResponse : ECMPMessageResponseBase
    {
        public ECMPFileCloseResponse Response { get; set; }

        public ECMPFileCloseMessageResponse()
        {
            Response = new ECMPFileCloseResponse();
        }
        public static ECMPFileCloseMessageResponse CreateFrom(byte[] Frame, int From, int Length)
        {
            var Result = new ECMPFileCloseResponse();

            // The byte is cast through sbyte, so values 128–255 become negative status codes (0xFF
            // becomes -1); the Length argument is not read.
            Result.Status = (T_FILE_STATUS)(sbyte)Frame[From]; From++;

            return new ECMPFileCloseMessageResponse { Response = Result };
        }
    }
}
