/*
 * Builds and parses the LIST-mode cyclic link request, whose payload after the two base header
 * bytes is a single byte of list-type flags.
 */
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// A cyclic link request to list the transmit and/or receive cyclic links that exist
    /// </summary>
    public class ECMPCyclicLinkListRequest : ECMPCyclicLinkRequestBase
    {
        public ECMPCyclicLinkListRequest()
            : base(0)
        {
            // Both flags are combined by default so the reply covers transmit and receive links;
            // set ListType to narrow it.
            ListType = T_CYCLIC_LINK_LIST_TYPE.INCLUDE_TX | T_CYCLIC_LINK_LIST_TYPE.INCLUDE_RX;
        }


        #region ECMPCyclicLinkRequestBase Members

        public override T_CYCLIC_LINK_MODE Mode
        {
            get { return T_CYCLIC_LINK_MODE.LIST; }
        }

        #endregion

        public T_CYCLIC_LINK_LIST_TYPE ListType
        {
            get;
            set;
        }


        internal override byte[] ToBytes()
        {
            List<byte> bytes = new List<byte>(base.ToBytes());

            bytes.Add((byte)this.ListType);

            return bytes.ToArray();
        }

        internal static ECMPCyclicLinkListRequest FromBytes(byte[] b, ref int from)
        {
            ECMPCyclicLinkListRequest request = new ECMPCyclicLinkListRequest();
            // Reads exactly one byte and moves from past it.
            request.ListType = (T_CYCLIC_LINK_LIST_TYPE)b[from++];

            return request;
        }
    }
}
