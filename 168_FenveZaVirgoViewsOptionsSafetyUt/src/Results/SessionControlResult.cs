namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Results
{
    /// <summary>
    /// The possible return codes from the Session Control API.
    /// </summary>
    public enum SessionControlResult
    {
        /// <summary>
        /// Specifies that the session has been cleared.
        /// </summary>
        SessionClear = 0x10000000 - 1,

        /// <summary>
        /// Specifies that the logout was successful.
        /// </summary>
        LogoutSuccess = 0x10000000 - 2,

        /// <summary>
        /// Specifies that there were no errors.
        /// </summary>
        NoErrors = 0x00000000,

        /// <summary>
        /// Specifies that the native method returned an invalid pointer.
        /// </summary>
        NullPointerError = unchecked((int)0xC0000000),

        /// <summary>
        /// Specifies that the data block is either too small or too big to be correct.
        /// </summary>
        InvalidBlockSize = unchecked((int)0x80000040),

        /// <summary>
        /// Specifies that an encrypted block failed its integrity check.
        /// </summary>
        CrcMismatch = unchecked((int)0x80000004),

        /// <summary>
        /// Specifies that an attempt was made to decrypt an unencrypted block.
        /// </summary>
        DecryptingUnencryptedBlock = unchecked((int)0x80000080),

        /// <summary>
        /// Specifies a loss in power while a calculation was taking place.
        /// </summary>
        NoSystemTime = unchecked((int)0x80001000),

        /// <summary>
        /// Specifies that the timestamps did not match.
        /// </summary>
        TimestampsMismatch = unchecked((int)0x80000010),
    }
}
