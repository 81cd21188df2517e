namespace FenveZa.DeviceSupport.GT8.Plugins
{
    /// <summary>
    /// Enumeration class with name constants to allow the developer to identify the drive mode names.
    /// </summary>
    public static class GT8Mode
    {
        public const long OpenLoop = 1;
        public const long RfcA = 2;
        public const long RfcS = 3;
        /// <summary>
        /// Regen matches no branch in Mode or UnitConversion, so it gets no mode-dependent
        /// handling.
        /// </summary>
        public const long Regen = 4;
    }
}
