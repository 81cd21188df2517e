namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Results
{
    /// <summary>
    /// The possible return codes from the CreateBcHeaders method.
    /// </summary>
    public enum CreateBcHeadersResult
    {
        /// <summary>
        /// Specifies that there were no errors.
        /// </summary>
        NoErrors = 0x00000000,

        /// <summary>
        /// Specifies an unknown error.
        /// </summary>
        UnknownError = -1,

        /// <summary>
        /// Specifies that the two blocks being compared are different structures.
        /// </summary>
        UnsupportedMessage = unchecked((int)0x80000002),

        /// <summary>
        /// Specifies a loss in power while a calculation was taking place.
        /// </summary>
        NoSystemTime = unchecked((int)0x80001000),

        /// <summary>
        /// Specifies that the data block is either too small or too big to be correct.
        /// </summary>
        InvalidBlockSize = unchecked((int)0x80000040),

        /// <summary>
        /// Specifies that the timestamps did not match.
        /// </summary>
        TimestampsMismatch = unchecked((int)0x80000010),
    }
}
