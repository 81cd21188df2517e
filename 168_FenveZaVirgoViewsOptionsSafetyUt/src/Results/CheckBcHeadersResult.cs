namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Results
{
    /// <summary>
    /// The possible return codes from the CheckBcHeaders method.
    /// </summary>
    public enum CheckBcHeadersResult
    {
        /// <summary>
        /// Specifies that there were no errors.
        /// </summary>
        NoErrors = 0x00000000,

        /// <summary>
        /// Specifies that an encrypted block failed its integrity check.
        /// </summary>
        CrcMismatch = unchecked((int)0x80000004),

        /// <summary>
        /// Specifies that the block IDs did not match.
        /// </summary>
        LidMismatch = unchecked((int)0x80000008),

        /// <summary>
        /// Specifies that the timestamps did not match.
        /// </summary>
        TimestampsMismatch = unchecked((int)0x80000010),

        /// <summary>
        /// Specifies that the native method returned an invalid pointer.
        /// </summary>
        NullPointerError = unchecked((int)0xC0000000),
    }
}
