namespace FenveZa.GuidedSetup.Shared.Fields.MotorSetupTab
{
    /// <summary>
    /// Represents a Low Speed Power Saving parameter.
    /// </summary>
    public enum LowSpeedPowerSavingField
    {
        /// <summary>
        /// Low speed power saving mode parameter.
        /// </summary>
        DynamicVtofSelect
    }
}
