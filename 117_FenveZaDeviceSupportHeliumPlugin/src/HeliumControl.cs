namespace FenveZa.DeviceSupport.Helium.Plugins
{
    /// <summary>
    /// Enumeration for defaults values.
    /// </summary>
    public static class HeliumControl
    {
        /// <summary>
        /// Standard Load Default = 1
        /// </summary>
        public static long LoadStandard = 1;

        /// <summary>
        /// Unified Sicue Load Default = 2
        /// </summary>
        public static long LoadUs = 2;
    }
}
