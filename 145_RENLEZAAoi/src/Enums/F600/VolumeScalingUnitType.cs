namespace RENLEZA.Aoi.Enums.F600
{
    /// <summary>
    /// Volume Scaling Unit Type.
    /// </summary>
    public enum VolumeScalingUnitType
    {
        /// <summary>
        /// No Unit.
        /// </summary>
        None,

        /// <summary>
        /// UU.
        /// </summary>
        Uu,

        /// <summary>
        /// Litre.
        /// </summary>
        Litre,

        /// <summary>
        /// Meter cubed.
        /// </summary>
        MetreCubed,

        /// <summary>
        /// Foot cubed.
        /// </summary>
        FeetCubed,

        /// <summary>
        /// Gallon.
        /// </summary>
        Gallon
    }
}
