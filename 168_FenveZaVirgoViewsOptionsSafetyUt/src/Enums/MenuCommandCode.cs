namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Enums
{
    /// <summary>
    /// Specifies the keypress menu commands.
    /// </summary>
    public enum MenuCommandCode
    {
        /// <summary>
        /// No command.
        /// </summary>
        None = 0,

        /// <summary>
        /// Requests a factory reset.
        /// </summary>
        RequestFactoryReset = 0x71,

        /// <summary>
        /// Confirms the factory reset.
        /// </summary>
        ConfirmFactoryReset = 0x72,

        /// <summary>
        /// Requests stoppage of MSF Evaluation.
        /// </summary>
        StopMSFEvaluation = 0x73,

        /// <summary>
        /// Confirms stoppage of MSF Evaluation.
        /// </summary>
        ConfirmStopMSFEvaluation = 0x74,
    }
}
