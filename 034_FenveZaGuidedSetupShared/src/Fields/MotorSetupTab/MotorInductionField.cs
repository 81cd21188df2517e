namespace FenveZa.GuidedSetup.Shared.Fields.MotorSetupTab
{
    /// <summary>
    /// An enumeration defining the Fields associated with Induction motors.
    /// </summary>
    public enum MotorInductionField
    {
        /// <summary>
        /// Rated Frequency field.
        /// </summary>
        RatedFrequency,

        /// <summary>
        /// Rated Current field.
        /// </summary>
        RatedCurrent,

        /// <summary>
        /// Rated Speed field.
        /// </summary>
        RatedSpeed,

        /// <summary>
        /// Rated Voltage field.
        /// </summary>
        RatedVoltage,

        /// <summary>
        /// Rated Power Factor field.
        /// </summary>
        RatedPowerFactor,

        /// <summary>
        /// Number Of Motor Poles field.
        /// </summary>
        NumberOfMotorPoles,
    }
}
