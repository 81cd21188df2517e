namespace FenveZa.CommsServer
{
    /// <summary>
    /// ECMP Request to Tunnel a raw byte array frame internally within a drive (between modules).
    /// NOTE: This can have unexpected side-effects!
    /// </summary>
    public class TunnelFrameRequest : ECMPUserRequest
    {
        /// <summary>
        /// The bytes to send, including all ECMP data.
        /// Note: Some ECMP segments may be automatically added/replaced based on this instance.
        /// </summary>
        public byte[] Bytes { get; set; }

        /// <summary>
        /// Whether to check the response frame for errors, or whether to leave this for caller.
        /// Old firmware may not correctly relay GenericProcessResponse in a nested frame.
        /// </summary>
        public bool CheckOutput { get; set; }

        /// <summary>
        /// Whether to ignore control flags set in outgoing frame for firmware tunnel.
        /// Intended to work around Core firmware bugs.
        /// </summary>
        [System.Obsolete("This property should not be used in released products as it was introduced as a temporary fix for a drive firmware issue")]
        public bool IgnoreControlFlags { get; set; }
    }
}
