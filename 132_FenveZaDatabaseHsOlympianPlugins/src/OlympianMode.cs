namespace FenveZa.Database.HsOlympianPlugins
{
    /// <summary>
    /// Modes of the inverter supported by the Olympian plugin
    /// </summary>
    public static class OlympianMode
    {
        /// <summary>
        /// The open loop operating mode.
        /// </summary>
        public static long OpenLoop = 1;

        /// <summary>
        /// The RFC-A operating mode.
        /// </summary>
        public static long RfcA = 2;
    }
}
