namespace RENLEZA.Aoi.Enums.H300
{
    /// <summary>
    /// Motor Control Type.
    /// </summary>
    public enum MotorControlType
    {
        /// <summary>
        /// No Selection.
        /// </summary>
        NoSelection = -1,

        /// <summary>
        /// Induction, Open Loop.
        /// </summary>
        InductionOpenLoop,

        /// <summary>
        /// Permanent Magnet Sensorless.
        /// </summary>
        PermanentMagnetSensorless,
    }
}
