namespace FenveZa.Database.HsOlympianPlugins
{
    /// <summary>
    /// Values that are important for the Olympian plugin to know
    /// </summary>
    public static class OlympianValues
    {
        /// <summary>
        /// The minimum acceptable option parameter number
        /// </summary>
        public static int MinimumOptionIndentifier = 101;

        /// <summary>
        /// The maximum acceptable option parameter number
        /// </summary>
        public static int MaximumOptionIndentifier = 999;
    }
}
