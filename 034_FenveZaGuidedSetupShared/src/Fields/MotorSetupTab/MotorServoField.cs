namespace FenveZa.GuidedSetup.Shared.Fields.MotorSetupTab
{
    /// <summary>
    /// An enumeration defining the Fields associated with Servo motors.
    /// </summary>
    public enum MotorServoField
    {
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
        /// Torque Per Amp RFCS field.
        /// </summary>
        TorquePerAmpRfcs,

        /// <summary>
        /// Ke field.
        /// </summary>
        Ke,

        /// <summary>
        /// Motor Thermal Time Constant 1 field.
        /// </summary>
        MotorThermalTimeConstant1,

        /// <summary>
        /// Number Of Motor Poles field.
        /// </summary>
        NumberOfMotorPoles,
    }
}
