namespace RENLEZA.Aoi.Constants {
    using System.ComponentModel;

    /// <summary>
    /// Order of the columns for the Induction Motor setup in the Category page.
    /// The names are used to ensure the correct column is locked when the Network mode is active.
    /// </summary>
    public enum MotorInductionColumnsOrder {
        /// <summary>
        /// The induction motor catalogue number column.
        /// </summary>
        [Description("Model")]
        Model = 0,
        /// <summary>
        /// The number of motor poles column.
        /// </summary>
        [Description("Poles")]
        NumberOfMotorPoles = 1,
        /// <summary>
        /// The rated motor speed.
        /// </summary>
        [Description("Speed (rpm)")]
        RatedSpeed = 2,
        /// <summary>
        /// The rated motor current.
        /// </summary>
        [Description("Current (A)")]
        RatedCurrent = 3,
        /// <summary>
        /// The rated motor voltage column.
        /// </summary>
        [Description("Voltage (V)")]
        RatedVoltage = 4,
        /// <summary>
        /// The rated motor power factor.
        /// </summary>
        [Description("Power Factor")]
        RatedPowerFactor = 5,
        /// <summary>
        /// The rated motor frequency.
        /// </summary>
        [Description("Frequency (Hz)")]
        RatedFrequency = 6
    }
}
