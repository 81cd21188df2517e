using ResetType = FenveZa.Connection.ResetType;
namespace FenveZa.CommsServer
{
    class ECMPResetMessageResponse : ECMPMessageResponseBase
    {
        /// <summary>
        /// Response (what the comms server gets back after the tx and rx)
        /// from each reset sent to the slave
        /// </summary>
        public ECMPResetResponse Response { get; set; }


        public ECMPResetMessageResponse()
        {
            Response = new ECMPResetResponse(null);
        }


        /// <summary>
        /// Returns null for a frame shorter than two bytes, so callers must handle a missing
        /// response.
        /// </summary>
        public static ECMPResetMessageResponse CreateFrom(byte[] Frame, int From, int Length)
        {

            // Make a message response. ECMPUserResponse not initialised right yet
            // because we don't know the Request..
            if (Length >= 2)
            {
                ECMPResetMessageResponse res =
                    new ECMPResetMessageResponse();

                res.Response.ResetType = (ResetType)Frame[From];
                // The second byte is read as a signed byte, so negative reset status codes keep
                // their sign.
                res.Response.ResetStatus = (ResetStatus)(sbyte)Frame[From + 1];

                return res;
            }
            else
            {
                return null;
            }

        }
    };
}
