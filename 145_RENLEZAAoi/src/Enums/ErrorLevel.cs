namespace RENLEZA.Aoi.Enums {
    /// <summary>
    /// Error Level.
    /// </summary>
    public enum ErrorLevel
    {
        /// <summary>
        /// No specific level has been set.
        /// </summary>
        None,

        /// <summary>
        /// Information (validation is okay).
        /// </summary>
        Info,

        /// <summary>
        /// Warning (validation has not been passed, but user can move on).
        /// </summary>
        Warning,

        /// <summary>
        /// Error (validation has not been passed, user must go back and fix configuration).
        /// </summary>
        Error
    }
}
