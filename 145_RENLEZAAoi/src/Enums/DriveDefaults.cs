namespace RENLEZA.Aoi.Enums {
    /// <summary>
    /// Possible drive defaults.
    /// </summary>
    public enum DriveDefaults {
        /// <summary>
        /// 50 Hz Defaults
        /// </summary>
        Hz50 = 1233,
        /// <summary>
        /// 60 Hz Defaults
        /// </summary>
        Hz60 = 1244
    }
}
