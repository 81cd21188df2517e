/*
 * Sends a program-status request under REQ_PROGRAM_STATUS. The payload comes from the request's
 * ToBytes, so Request must be set first.
 */
namespace FenveZa.CommsServer
{
    internal class ECMPProgramStatusMessageRequest : ECMPMessageRequestBase
    {
        public ECMPProgramStatusRequest Request { get; set; }

        internal override byte[] ToBytes()
        {
            return Request.ToBytes();
        }

        public override T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_PROGRAM_STATUS;
        }
    }
}
