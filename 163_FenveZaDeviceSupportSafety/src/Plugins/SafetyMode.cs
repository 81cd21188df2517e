namespace FenveZa.DeviceSupport.Safety.Plugins
{
    /// <summary>
    /// Provides Definition of SafetyMode values that should be used.
    /// </summary>
    public static class SafetyMode
    {
        /// <summary>
        /// The Configuration Mode.
        /// </summary>
        public static long Configuration = 0L;

        /// <summary>
        /// The Idle Mode.
        /// </summary>
        public static long Idle = 1L;

        /// <summary>
        /// The Operation Mode.
        /// </summary>
        public static long Operation = 2L;
    }
}
