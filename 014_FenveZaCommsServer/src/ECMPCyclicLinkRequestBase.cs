using System.Diagnostics.CodeAnalysis;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Base class for all cyclic link operations
    /// </summary>
    public abstract class ECMPCyclicLinkRequestBase : ECMPUserRequest
    {
        /// <summary>
        /// Non-legacy requests carry this value in their first byte. Decoding rejects any other
        /// value.
        /// </summary>
        internal const int RequestVersionNumber = 0;

        /// <summary>
        /// Gets cyclic link command mode
        /// </summary>
        public abstract T_CYCLIC_LINK_MODE Mode
        {
            [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
            get;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ECMPCyclicLinkRequestBase"/> class.
        /// </summary>
        /// <param name="cyclicLinkNumber">The cyclic link number to target this request to.</param>
        protected ECMPCyclicLinkRequestBase(int cyclicLinkNumber)
        {
            CyclicLinkNumber = cyclicLinkNumber;
        }


        /// <summary>
        /// Gets the cyclic link number this request is being sent to.
        /// </summary>
        /// <value>The cyclic link number.</value>
        public int CyclicLinkNumber { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating that this request should use the legacy 8-bit cyclic link number.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if legacy command should be used; otherwise, <c>false</c>.
        /// </value>
        internal bool UseLegacyCommand { get; set; }

        internal virtual byte[] ToBytes()
        {
            // In the legacy format link numbers above 255 are truncated. In the newer format the
            // link number does not appear in this header.
            if (UseLegacyCommand)
            {
                // Legacy commands use a 8-bit cyclic link number as the first byte
                return new[] { (byte)CyclicLinkNumber, (byte)Mode };
            }
            else
            {
                return new[] { (byte)RequestVersionNumber, (byte)Mode };
            }
        }

        /// <summary>
        /// Reads the version and mode bytes, then hands the remaining body to the class for that
        /// mode. Returns null for legacy ids, an unknown version or an unknown mode.
        /// </summary>
        internal static ECMPCyclicLinkRequestBase UserRequestFromBytes(
            ECMPMessageRequestBase.T_MESSAGE_ID messageId,
            byte[] b, 
            ref int from)
        {
            // Legacy requests put the link number where the version sits, so they cannot be told
            // apart from a version mismatch.
            if (messageId == ECMPMessageRequestBase.T_MESSAGE_ID.REQ_CYCLIC_LINK_ID)
            {
                // Legacy version cyclic link requests are not decoded
                return null;
            }

            // Check the version number
            if (b[from++] != RequestVersionNumber)
            {
                return null;
            }

            T_CYCLIC_LINK_MODE mode = ((T_CYCLIC_LINK_MODE)b[from++]);
            ECMPCyclicLinkRequestBase request = null;
            switch (mode)
            {
                case T_CYCLIC_LINK_MODE.CREATE:
                case T_CYCLIC_LINK_MODE.EDIT:
                case T_CYCLIC_LINK_MODE.FINALISE:
                case T_CYCLIC_LINK_MODE.DELETE:
                case T_CYCLIC_LINK_MODE.EXIST:
                case T_CYCLIC_LINK_MODE.SET:
                case T_CYCLIC_LINK_MODE.GET:
                case T_CYCLIC_LINK_MODE.GET_MAPPINGS:
                    request = ECMPCyclicLinkDirectionalRequestBase.FromBytes(mode, b, ref from);
                    break;
                case T_CYCLIC_LINK_MODE.INFO:
                    request = ECMPCyclicLinkInfoRequest.FromBytes(b, ref from);
                    break;
                case T_CYCLIC_LINK_MODE.LIST:
                    request = ECMPCyclicLinkListRequest.FromBytes(b, ref from);
                    break;
            }
            return request;
        }
    }
}
