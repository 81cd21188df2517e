/*
 * Carries a reset reply's type and status, with the originating request, which stays null when
 * built from a received frame.
 */
using ResetType = FenveZa.Connection.ResetType;
namespace FenveZa.CommsServer
{
    /// <summary>
    /// Response  to an ECMPResetRequest.
    /// </summary>
    public class ECMPResetResponse : ECMPUserResponse
    {
        public ECMPResetRequest Request { get; set; }
        public ResetType ResetType { get; set; }
        /// <summary>
        /// Read from a signed byte, so negative status codes keep their sign.
        /// </summary>
        public ResetStatus ResetStatus { get; set; }

        public ECMPResetResponse(ECMPResetRequest TheRequest)
        {
            Request = TheRequest;
        }
    };
}
