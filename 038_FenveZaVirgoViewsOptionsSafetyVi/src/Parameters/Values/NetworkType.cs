namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values
{
    /// <summary>
    /// Enumerates the possible network types
    ///
    /// <note type="note"> This element will be expressed through PLC signals.</note>
    /// </summary>
    public enum NetworkType
    {
        /// <summary>
        /// No option card/network fitted or valid
        /// </summary>
        None = 0,

        /// <summary>
        /// Ethernet card with CIP safety protocol
        /// </summary>
        CIPSafety,
        /// <summary>
        /// Implicit value 2, after None and CIPSafety. Appending new network types keeps the
        /// existing numbers.
        /// </summary>
        FSoE,

        ProfiSafe,
    }
}
