namespace RENLEZA.Aoi.Enums
{
    /// <summary>
    /// Type of Io.
    /// </summary>
    public enum IoType
    {
        /// <summary>
        /// Digital.
        /// </summary>
        Digital = 0,

        /// <summary>
        /// Analog.
        /// </summary>
        Analog,
    }
}
