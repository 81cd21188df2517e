namespace FenveZa.DeviceSupport.GT8.Plugins
{
    /// <summary>
    /// Enumeration class with name constants to allow the developer to identify the drive mode names.
    /// </summary>
    public static class GT8Mode
    {
        public static long OpenLoop = 1;
        public static long RfcA = 2;
        public static long RfcS = 3;
        /// <summary>
        /// Regen matches no branch in Mode or UnitConversion, so it gets no mode-dependent
        /// handling.
        /// </summary>
        public static long Regen = 4;
    }
}
