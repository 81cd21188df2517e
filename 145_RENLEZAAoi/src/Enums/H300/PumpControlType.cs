namespace RENLEZA.Aoi.Enums.H300
{
    /// <summary>
    /// Pump Control Type.
    /// </summary>
    public enum PumpControlType
    {
        /// <summary>
        /// No Selection
        /// </summary>
        NoSelection = -1,

        /// <summary>
        /// HVAC.
        /// </summary>
        Hvac,
    }
}
