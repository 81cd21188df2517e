using System.Collections.Generic;
using System.Linq;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Class representing an identify request to comms.
    /// </summary>
    internal class ECMPIdentifyMessageRequest : ECMPMessageRequestBase
    {
        public ECMPIdentifyRequest Request { get; set; }

        public ECMPIdentifyMessageRequest()
        {
            Request = new ECMPIdentifyRequest();
        }

        /// <summary>
        /// <para>Static method to return a new ECMPIdentifyMessageRequest object to pass through comms.</para>
        /// <para>If null is passed, then all attributes will be returned by comms.</para>
        /// </summary>
        /// <param name="attributes">The identify attributes to request from comms. See <see cref="T_IDENTIFY_ATTRIBUTE"/>.</param>
        /// <returns>A new ECMPIdentifyMessageRequest with the requested attributes set.</returns>
        public static ECMPIdentifyMessageRequest CreateIdentify(IEnumerable<T_IDENTIFY_ATTRIBUTE> attributes)
        {
            var Message = new ECMPIdentifyMessageRequest();
            // A null or empty attribute set sends a count of 0, which requests all attributes.
            if (attributes != null)
            {
                foreach (T_IDENTIFY_ATTRIBUTE ident in attributes)
                {
                    Message.Request.Attributes.Add(ident);
                }
            }
            return Message;
        }

        internal override byte[] ToBytes()
        {                
            // Body is one count byte followed by one byte per attribute; the count is cast to a
            // byte, so more than 255 attributes would wrap.
            var Request = new byte[1 + this.Request.Attributes.Count];
            Request[0] = (byte)this.Request.Attributes.Count;

            for (int i = 0; i < this.Request.Attributes.Count; i++)
            {
                Request[i + 1] = (byte)this.Request.Attributes[i];
            }

            return Request;
        }

        public override ECMPMessageRequestBase.T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_IDENTIFY_MESSAGE_ID;
        }

        public override int TimeoutMs()
        {
            // A positive override takes precedence over the configured identify timeout.
            if (OverridingTimeout > 0)
            {
                return OverridingTimeout;
            }
            else
            {
                return Timeouts().IdentifyTimeout;
            }
        }
    }
}
