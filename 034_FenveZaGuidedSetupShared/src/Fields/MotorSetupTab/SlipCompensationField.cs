namespace FenveZa.GuidedSetup.Shared.Fields.MotorSetupTab
{
    /// <summary>
    /// Represents a Slip Compensation Field parameter.
    /// </summary>
    public enum SlipCompensationField
    {
        /// <summary>
        /// Enable slip compensation
        /// </summary>
        EnableSlipCompensation
    }
}
