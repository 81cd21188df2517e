using FenveZa.Common;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Request encoded in an outgoing message to the Comms server;
    /// </summary>
    internal class ECMPCyclicLinkMessageRequest : ECMPMessageRequestBase
    {
        public ECMPCyclicLinkRequestBase Request { get; set; }
        
        /// <summary>
        /// The legacy flag selects between the two request message ids. The request bytes differ
        /// only in their first byte (link number or version).
        /// </summary>
        public override T_MESSAGE_ID MessageID()
        {
            return this.Request.UseLegacyCommand ? T_MESSAGE_ID.REQ_CYCLIC_LINK_ID : T_MESSAGE_ID.REQ_CYCLIC_LINK2_ID;
        }

        internal override byte[] ToBytes()
        {
            return this.Request.ToBytes();
        }
    }
}
