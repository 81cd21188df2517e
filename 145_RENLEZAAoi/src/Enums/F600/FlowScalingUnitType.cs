namespace RENLEZA.Aoi.Enums.F600
{
    /// <summary>
    /// Flow Scaling Unit Type.
    /// </summary>
    public enum FlowScalingUnitType
    {
        /// <summary>
        /// No Unit.
        /// </summary>
        None,

        /// <summary>
        /// UU per minute.
        /// </summary>
        UuPerMin,

        /// <summary>
        /// Litre per minute.
        /// </summary>
        LitrePerMin,

        /// <summary>
        /// Meter cubed per minute.
        /// </summary>
        MetreCubedPerMin,

        /// <summary>
        /// Foot cubed per minute.
        /// </summary>
        FeetCubedPerMin,

        /// <summary>
        /// Gallons per minute.
        /// </summary>
        GallonPerMin
    }
}
