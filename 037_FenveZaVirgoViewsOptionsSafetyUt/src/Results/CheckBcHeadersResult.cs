namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Results
{
    /// <summary>
    /// Results of checking the block headers; the values are native codes.
    /// </summary>
    public enum CheckBcHeadersResult: int
    {
        /// <summary>
        /// Operation succeeded
        /// </summary>
        NoErrors = 0,

        /// <summary>
        /// New LID block CRC does not agree with old CRC.
        /// </summary>
        CrcMismatch = -2147483644,

        /// <summary>
        /// LID block IDs do not agree.
        /// </summary>
        LidMismatch = -2147483640,

        /// <summary>
        /// LID block timestamps do not agree. Either the block Is too old or was submitted too early.
        /// </summary>
        TimestampsMismatch = -2147483632,

        /// <summary>
        /// One or more of the parameters is a NULL pointer.
        /// </summary>
        NullPointerError = -1073741824
    }
}
