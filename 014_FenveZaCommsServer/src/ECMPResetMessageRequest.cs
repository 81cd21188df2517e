using ResetType = FenveZa.Connection.ResetType;
namespace FenveZa.CommsServer
{
    /// <summary>
    /// Message request class for resets - just adds the
    /// message specific message ID code and conversion
    /// </summary>
    class ECMPResetMessageRequest : ECMPMessageRequestBase
    {

        /// <summary>
        /// "Constructor" - Takes the user request and puts it into the correct part of the message.
        /// </summary>
        /// <param name="TheRequest">User Request</param>
        public ECMPResetMessageRequest(ECMPResetRequest TheRequest)
        {
            // The reset type is encoded as a single byte.
            Request = TheRequest;
        }

        /// <summary>
        /// request data
        /// </summary>
        public ECMPResetRequest Request { get; set; }


        /// <summary>
        /// Converts a user reset request into a sequence of
        /// bytes to transmit over comms
        /// </summary>
        internal override byte[] ToBytes()
        {
            byte[] buffer = new byte[1];
            buffer[0] = (byte)Request.ResetType;
            return buffer;
        }


        /// <summary>
        /// Converts a sequence of bytes received over comms into
        /// an ECMPResetRequest
        /// </summary>
        internal static ECMPResetRequest UserRequestFromBytes(byte[] b, ref int from)
        {
            // Reads one byte as the reset type and advances 'from' by one.
            return new ECMPResetRequest((ResetType)b[from++]);
        }


        /// <summary>
        /// Just returns the corresponding ESP message ID from the base class enum
        /// </summary>
        public override T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_RESET_MESSAGE_ID;
        }

        /// <summary>
        /// Irrespective of the specified delay on the command line, re-connect,
        /// reset and re-load can take a good while.
        /// Hence we add the configured post-reset delay after the reset is actually carried out to
        /// save confusion for the user in the main bit of the code.
        /// </summary>
        /// <returns></returns>
        public override int PostTxDelayMs()
        {
            // The delay comes from configuration and applies after transmission, so callers don't
            // have to wait after a reset themselves.
            return Timeouts().PostResetDelay;
        }

    }
}
