namespace RENLEZA.Aoi.Enums {
    /// <summary>
    /// UserUnit Ratio Type.
    /// Could represent any RatioData type parameterised object.
    /// </summary>
    public enum RatioType
    {
        /// <summary>
        /// Speed Ratio.
        /// </summary>
        Speed,

        /// <summary>
        /// Revolution Ratio.
        /// </summary>
        Revolution,

        /// <summary>
        /// Tooth Ratio.
        /// </summary>
        Tooth
    }
}
