/*
 * Wraps a sync-info reply. CreateFrom copies the frame from the given offset to its end into
 * ResponseData and does no decoding. Decoding happens later, when the response's Request is
 * assigned.
 */
namespace FenveZa.CommsServer
{
    internal class ECMPSyncInfoMessageResponse : ECMPMessageResponseBase
    {
        public ECMPSyncInfoResponse Response { get; set; }

        public ECMPSyncInfoMessageResponse()
        {
            Response = new ECMPSyncInfoResponse();
        }

        public static ECMPSyncInfoMessageResponse CreateFrom(byte[] frame, int from)
        {
            ECMPSyncInfoMessageResponse response = new ECMPSyncInfoMessageResponse();

            // Example: a 12-byte frame with from 4 copies the last 8 bytes. When from equals the
            // frame length the copy is an empty array.
            byte[] bytes = new byte[frame.Length - from];

            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = frame[from + i];
            }

            response.Response.ResponseData = bytes;
            return response;
        }
    }
}
