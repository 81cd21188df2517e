namespace RENLEZA.Aoi.Enums {
    /// <summary>
    /// Configuration for automatic or manual link numbers.
    /// </summary>
    public enum LinkNumberConfigurationType
    {
        /// <summary>
        /// Automatic (Link numbers specified by drive, lowest link number is on the drive).
        /// </summary>
        Automatic = 0,

        /// <summary>
        /// Manual (Link numbers specified by user).
        /// </summary>
        Manual = 1
    }
}
