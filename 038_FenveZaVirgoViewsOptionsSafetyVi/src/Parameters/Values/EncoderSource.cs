namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values
{
    /// <summary>
    /// Used for tools to know the options for this hardware part
    /// </summary>
    enum EncoderSource
    {
        /// <summary>
        /// No input configured
        /// </summary>
        None = 0,

        /// <summary>
        /// Drive P1 terminals
        /// </summary>
        DriveP1 = 1,

        /// <summary>
        /// Drive P2 terminals
        /// </summary>
        DriveP2 = 2,

        /// <summary>
        /// Safety PA terminals
        /// </summary>
        SafetyPA = 3,

        /// <summary>
        /// Safety PB terminals
        /// </summary>
        SafetyPB = 4,
    }
}
