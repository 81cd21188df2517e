namespace RENLEZA.Aoi.Enums.F600 {
    /// <summary>
    /// Pump Control Type.
    /// </summary>
    public enum PumpControlType {
        /// <summary>
        /// No Selection
        /// </summary>
        NoSelection = -1,
        /// <summary>
        /// Single Pump.
        /// </summary>
        SinglePump,
        /// <summary>
        /// Cascade.
        /// </summary>
        Cascade,
        /// <summary>
        /// Multi Leader.
        /// </summary>
        MultiLeader
    }
}
