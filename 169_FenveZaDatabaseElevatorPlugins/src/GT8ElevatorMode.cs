namespace FenveZa.Database.ElevatorPlugins
{
    /// <summary>
    /// Modes of elevator drive
    /// </summary>
    public static class GT8ElevatorMode
    {
        /// <summary>
        /// Open loop mode
        /// </summary>
        public static long OpenLoop = 1;

        /// <summary>
        /// Rfc-A mode
        /// </summary>
        public static long RfcA = 2;

        /// <summary>
        /// Rfc-S mode
        /// </summary>
        public static long RfcS = 3;

    }
}
