namespace FenveZa.Virgo.Views.Options.SafetyViews.Operations
{
    /// <summary>
    /// Enumeration of the stage of the currently running Device Verifier.
    /// </summary>
    public enum DeviceVerifierStage
    {
        /// <summary>
        /// Initial state.
        /// </summary>
        Initial = 0,

        /// <summary>
        /// The verification code has been shown on the device.
        /// </summary>
        KeypadShownCode = 1,

        /// <summary>
        /// The device has been successfully verified.
        /// </summary>
        VerifiedDevice = 2
    }
}
