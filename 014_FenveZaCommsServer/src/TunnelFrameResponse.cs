namespace FenveZa.CommsServer
{
    /// <summary>
    /// ECMP response from a tunnel frame request
    /// </summary>
    public class TunnelFrameResponse : ECMPUserResponse
    {
        /// <summary>
        /// The copy of the Request for this Response
        /// </summary>
        public TunnelFrameRequest Request { get; set; }

        /// <summary>
        /// The response ECMP data
        /// </summary>
        public byte[] Bytes { get; set; }

        /// <summary>
        /// TunnelFrameResponse constructor
        /// </summary>
        /// <returns></returns>
        public TunnelFrameResponse(TunnelFrameRequest theRequest)
        {
            // Keeps the originating request so the caller can match this response to it.
            Request = theRequest;
        }
    }
}
