namespace FenveZa.Database.GT8Plugins
{
    /// <summary>
    /// Defines the control mode numeral value to use with modes.
    /// </summary>
    public static class GT8Mode
    {
        /// <summary>
        /// Mode codes that are compared with device.Mode.Value. Any other value falls through to
        /// the default limits in each variable class.
        /// </summary>
        public static long OpenLoop = 1L;
        public static long RfcA = 2L;
        public static long RfcS = 3L;
        public static long Regen = 4L;
    }
}
