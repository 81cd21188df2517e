/*
 * Sends the bytes of an ECMPFileOpenRequest as an open message and parses the reply into a status
 * and a 16-bit file handle. TimeoutMs picks the file-create timeout only when the access mode is
 * CREATE, and otherwise falls back to the base class timeout.
 */
using System.Linq;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Class representing a file open request to comms.
    /// </summary>
    internal class ECMPFileOpenMessageRequest : ECMPMessageRequestBase
    {
        public ECMPFileOpenRequest Request { get; set; }
        internal override byte[] ToBytes()
        {
            return Request.ToBytes();
        }
        public override ECMPMessageRequestBase.T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_FILE_OPEN_MESSAGE_ID;
        }

        public override int TimeoutMs()
        {
            // The null checks let a message with no Request or AccessMode fall through to the base
            // timeout instead of throwing here.
            if ((Request != null) && (Request.AccessMode != null) && (Request.AccessMode.Mode == T_FILE_MODE.CREATE))
            {
                return Timeouts().FileCreateTimeout;
            }
            else
            {
                return base.TimeoutMs();
            }
        }
    }

    /// <summary>
    /// Class representing a response to a file open request from comms.
    /// </summary>
    internal class ECMPFileOpenMessageResponse : ECMPMessageResponseBase
    {
        public ECMPFileOpenResponse Response { get; internal set; }

        public ECMPFileOpenMessageResponse()
        {
            Response = new ECMPFileOpenResponse();
        }
        public static ECMPFileOpenMessageResponse CreateFrom(byte[] Frame, int From, int Length)
        {
            ECMPFileOpenResponse Result = new ECMPFileOpenResponse();


            // Reply layout: one signed status byte, then a big-endian UInt16 handle. The handle is
            // read whatever the status says.
            Result.Status = (T_FILE_STATUS)(sbyte)Frame[From]; From++;
            ushort TheHandle = 0;
            ByteManipulators.FromBigEndianBytesUINT16(Frame, ref From, out TheHandle);
            Result.FileHandle = TheHandle;


            return new ECMPFileOpenMessageResponse { Response = Result };
        }
    }
}
