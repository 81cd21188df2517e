namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Helpers
{
    /// <summary>
    /// Index names of basic properties (to index array with).
    /// </summary>
    public enum BasicPropertyIndex
    {
        /// <summary>
        /// Explicit values 0 to 2 are the array positions, so they must stay in step with the array
        /// they index.
        /// </summary>
        SimulationSource = 0,

        SimulationMode = 1,

        EncoderOutputMode = 2
    }
}
