/*
 * Sends a sync-info request under REQ_SYNC_INFO_ID. The payload comes from the request's virtual
 * ToBytes, so the concrete request class decides the bytes.
 */
namespace FenveZa.CommsServer
{
    internal class ECMPSyncInfoMessageRequest : ECMPMessageRequestBase
    {
        public ECMPSyncInfoRequest Request { get; set; }

        public override T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_SYNC_INFO_ID;
        }

        internal override byte[] ToBytes()
        {
            return Request.ToBytes();
        }
    }
}
