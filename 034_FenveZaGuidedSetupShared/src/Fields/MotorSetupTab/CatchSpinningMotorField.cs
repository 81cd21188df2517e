namespace FenveZa.GuidedSetup.Shared.Fields.MotorSetupTab
{
    /// <summary>
    /// Represents a Catch A Spinning Motor parameter.
    /// </summary>
    public enum CatchSpinningMotorField
    {
        /// <summary>
        /// Catch a spinning mode parameter.
        /// </summary>
        CatchASpinningMotor
    }
}
