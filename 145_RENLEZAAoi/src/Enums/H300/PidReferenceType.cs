namespace RENLEZA.Aoi.Enums.H300 {
    /// <summary>
    /// The PID reference type.
    /// </summary>
    public enum PidReferenceType {
        /// <summary>
        /// Fixed reference.
        /// </summary>
        FixedReference,

        /// <summary>
        /// Analog reference.
        /// </summary>
        AnalogReference
    }
}
