namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Results
{
    /// <summary>
    /// Results of creating block headers; the values are native codes.
    /// </summary>
    public enum CreateBcHeadersResult: int
    {
        /// <summary>
        /// Operation succeeded
        /// </summary>
        NoErrors = 0,

        /// <summary>
        /// An unknown error type.
        /// The DLL is not in a state that expects a call to this function. Likely caused by calling this function more than once.
        /// </summary>
        UnknownError = -1,

        /// <summary>
        /// Unsupported message
        /// </summary>
        UnsupportedMessage = -2147483646,

        /// <summary>
        /// Function failed because there is no system time.
        /// This is a fail-safe measure to prevent old blocks from being transferred.
        /// Such blocks may actually be issued in the future (by mistake) so it is advisable to include
        /// some length of duration after the 6 seconds used in this function.
        /// </summary>
        NoSystemTime = -2147479552,

        /// <summary>
        /// A buffer is too small.
        /// Computed size for encrypted data larger than inData.
        /// </summary>
        InvalidBlockSize = -2147483584,

        /// <summary>
        /// Login and session timestamps do not agree.
        /// Difference in timestamps is greater than specified timeout.
        /// </summary>
        TimestampsMismatch = -2147483632
    }
}
