namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Results
{
    /// <summary>
    /// Native command results; only NoErrors is zero, and every failure is negative.
    /// </summary>
    public enum CommandResult: int
    {
        /// <summary>
        /// Operation succeeded
        /// </summary>
        NoErrors = 0,

        /// <summary>
        /// Attempting to decrypt a block that is not encrypted.
        /// </summary>
        DecryptingUnencryptedBlock = -2147483520,

        /// <summary>
        /// CommandCode is not a valid command.
        /// No action associated with the command code exists.
        /// </summary>
        CommandDoesNotExist = -2145386496,

        /// <summary>
        /// One or more of the parameters is a NULL pointer.
        /// </summary>
        NullPointerError = -1073741824,

        /// <summary>
        /// A buffer is too small.
        /// </summary>
        InvalidBlockSize = -2147483584,

        /// <summary>
        /// Initial encrypted block did not pass LID/CRC verification.
        /// </summary>
        CrcMismatch = -2147483644,

        /// <summary>
        /// Function failed because there is no system time.
        /// This is a fail-safe measure to prevent old blocks from being transferred.
        /// Such blocks may actually be issued in the future (by mistake) so it is advisable to include
        /// some length of duration after the 6 seconds used in this function.
        /// </summary>
        NoSystemTime = -2147479552
    }
}
