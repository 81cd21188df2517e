namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Results
{
    /// <summary>
    /// Only NoErrors is zero; both failures are negative.
    /// </summary>
    public enum EncryptResult: int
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
        /// A buffer is too small.
        /// Computed size for encrypted data larger than inData.
        /// </summary>
        InvalidBlockSize = -2147483584
    }
}
