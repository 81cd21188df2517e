namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Results
{
    /// <summary>
    /// The possible return codes from the Decrypt function.
    /// </summary>
    internal enum DecryptResult
    {
        /// <summary>
        /// Specifies that there were no errors.
        /// </summary>
        NoErrors = 0x00000000,

        /// <summary>
        /// Specifies that the native method returned an invalid pointer.
        /// </summary>
        NullPointerError = unchecked((int)0xC0000000),

        /// <summary>
        /// Specifies that an attempt was made to decrypt an unencrypted block.
        /// </summary>
        DecryptingUnencryptedBlock = unchecked((int)0x80000080),

        /// <summary>
        /// Specifies that an encrypted block failed its integrity check.
        /// </summary>
        CrcMismatch = unchecked((int)0x80000004)
    }
}
