namespace RENLEZA.Aoi.Enums.F600 {
    /// <summary>
    /// Motor Control Type.
    /// </summary>
    public enum MotorControlType {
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
        /// <summary>
        /// Permanent Magnet with Feedback.
        /// </summary>
        PermanentMagnetWithFeedback,
        /// <summary>
        /// Induction, Sensorless.
        /// </summary>
        InductionSensorless,
        /// <summary>
        /// Induction, With Feedback.
        /// </summary>
        InductionWithFeedback
    }
}
