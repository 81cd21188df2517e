namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagnostics
{
    /// <summary>
    /// Enumerates the possible states that can be driven by and reflected to the user,
    /// through the diagnostic viewer tool.
    /// </summary>
    public enum DiagnosticViewState
    {
        /// <summary>
        /// The diagnostic viewer is idle and should only show information that is not time-dependent (i.e. views or cached values).
        /// </summary>
        Idle,

        /// <summary>
        /// This is an unusual error, it means that the configuration is not internally consistent,
        /// i.e. it thinks it is configured but cannot confirm a crc value from the file in the drive.
        /// </summary>
        ConfigMismatch,

        /// <summary>
        /// The configuration has been loaded, but it has not yet been downloaded.
        /// </summary>
        ConfigNotVerified,

        /// <summary>
        /// The drive system is in testing mode, all parameters will refresh.
        /// </summary>
        Testing,

        /// <summary>
        /// The drive system is disconnected, but the ui was active.
        /// </summary>
        Offline,

        /// <summary>
        /// The drive system is basically broken!
        /// </summary>
        Failure
    }
}
