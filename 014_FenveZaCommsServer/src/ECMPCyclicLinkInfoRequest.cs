using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// A cyclic link request to get the cyclic link capabilities
    /// </summary>
    public class ECMPCyclicLinkInfoRequest : ECMPCyclicLinkRequestBase
    {
        /// <summary>
        /// Targets link 0 and queries only the fixed limit attributes, so the reply can be read
        /// without knowing any particular link.
        /// </summary>
        public ECMPCyclicLinkInfoRequest() : base(0)
        {
            InfoAttributes = new Collection<T_CYCLIC_LINK_ATTRIBUTE> { T_CYCLIC_LINK_ATTRIBUTE.MAX_RX_LINKS, T_CYCLIC_LINK_ATTRIBUTE.MAX_TX_LINKS, T_CYCLIC_LINK_ATTRIBUTE.MAX_MAPPINGS_PER_LINK, 
                T_CYCLIC_LINK_ATTRIBUTE.MAX_SYNC_RX_LINKS, T_CYCLIC_LINK_ATTRIBUTE.MAX_SYNC_TX_LINKS, T_CYCLIC_LINK_ATTRIBUTE.MAX_MAPPINGS_PER_SYNC_LINK, 
                T_CYCLIC_LINK_ATTRIBUTE.PROCESS_AT_QUEUE_DEPTH, T_CYCLIC_LINK_ATTRIBUTE.MEC_PERIOD };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ECMPCyclicLinkInfoRequest"/> class.
        /// </summary>
        /// <param name="attributes">The attributes to query for the info request.</param>
        internal ECMPCyclicLinkInfoRequest(Collection<T_CYCLIC_LINK_ATTRIBUTE> attributes)
            : base(0)
        {
            // The caller's collection is kept as given rather than copied, so later changes to it
            // show up in ToBytes.
            InfoAttributes = attributes;
        }


        #region ECMPCyclicLinkRequestBase Members

        public override T_CYCLIC_LINK_MODE Mode
        {
            get { return T_CYCLIC_LINK_MODE.INFO; }
        }

        #endregion

        /// <summary>
        /// Gets the attributes that should be queried.
        /// </summary>
        /// <remarks>
        /// By default, only non-dynamic (i.e. limit type) attributes are queried.  If you need to query other attributes, they can 
        /// be manually added to this collection prior to making this request.
        /// </remarks>
        /// <value>The attributes.</value>
        public Collection<T_CYCLIC_LINK_ATTRIBUTE> InfoAttributes { get; protected set; }


        /// <summary>
        /// Layout is the two base header bytes, then a one-byte count, then one byte per attribute.
        /// A count above 255 wraps when cast to a byte, so the count would no longer match the
        /// bytes that follow it.
        /// </summary>
        internal override byte[] ToBytes()
        {
            List<byte> bytes = new List<byte>();

            bytes.AddRange(base.ToBytes());

            bytes.Add((byte)InfoAttributes.Count);
            foreach (T_CYCLIC_LINK_ATTRIBUTE attrib in InfoAttributes)
            {
                bytes.Add((byte)attrib);
            }

            return bytes.ToArray();
        }

        /// <summary>
        /// Reads only the body. The version and mode bytes must already have been consumed by
        /// UserRequestFromBytes, and the link number is not carried, so the result always targets
        /// link 0.
        /// </summary>
        internal static ECMPCyclicLinkInfoRequest FromBytes(byte[] b, ref int from)
        {
            // Number of attribs
            int attribs = b[from++];

            // Attribs
            Collection<T_CYCLIC_LINK_ATTRIBUTE> infoAttribs = new Collection<T_CYCLIC_LINK_ATTRIBUTE>();
            for (int i = 0; i < attribs; i++)
            {
                infoAttribs.Add((T_CYCLIC_LINK_ATTRIBUTE)b[from++]);
            }

            return new ECMPCyclicLinkInfoRequest(infoAttribs);
        }
    }
}
