namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Results
{
    /// <summary>
    /// The possible return codes from the Encrypt function.
    /// </summary>
    public enum EncryptResult
    {
        /// <summary>
        /// Specifies that there were no errors.
        /// </summary>
        NoErrors = 0x00000000,
        // Name 037's SafetyComponent checks the result against.
        Success = NoErrors,

        /// <summary>
        /// Specifies that the native method returned an invalid pointer.
        /// </summary>
        NullPointerError = unchecked((int)0xC0000000),

        /// <summary>
        /// Specifies that the block is too small or large to be correct.
        /// </summary>
        InvalidBlockSize = unchecked((int)0x80000040)
    }
}
