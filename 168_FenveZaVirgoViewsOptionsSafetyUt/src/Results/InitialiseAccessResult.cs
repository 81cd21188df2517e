namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Results
{
    /// <summary>
    /// The possibles return codes from the InitialiseAccess method.
    /// </summary>
    public enum InitialiseAccessResult
    {
        /// <summary>
        /// Specifies that there were no errors.
        /// </summary>
        NoErrors = 0x00000000,

        /// <summary>
        /// Specifies that the login information is invalid.
        /// </summary>
        LoginInfoInvalid = unchecked((int)0x80040000),

        /// <summary>
        /// Specifies that the native method returned an invalid pointer.
        /// </summary>
        NullPointerError = unchecked((int)0xC0000000),

        /// <summary>
        /// Specifies that the input data block is too big for the SHA-1 function.
        /// </summary>
        Sha1DataBlockTooBig = unchecked((int)0x80020000),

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
    }
}
