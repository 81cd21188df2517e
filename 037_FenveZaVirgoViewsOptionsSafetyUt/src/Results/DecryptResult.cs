namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Results
{
    /// <summary>
    /// Internal, unlike the other result enums; the values must match the native decrypt codes.
    /// </summary>
    internal enum DecryptResult: int
    {
        /// <summary>
        /// Operation succeeded
        /// </summary>
        NoErrors = 0,

        /// <summary>
        /// One or more of the parameters is a NULL pointer.
        /// </summary>
        NullPointerError = -1073741824,

        /// <summary>
        /// Attempting to decrypt a block that is not encrypted.
        /// </summary>
        DecryptingUnencryptedBlock = -2147483520,

        /// <summary>
        /// Verification of the CRC of an input block failed because the values differ.
        /// </summary>
        CrcMismatch = -2147483644
    }
}
