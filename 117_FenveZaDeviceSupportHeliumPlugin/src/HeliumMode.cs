namespace FenveZa.DeviceSupport.Helium.Plugins
{
    /// <summary>
    /// Enumeration for mode values.
    /// </summary>
    public static class HeliumMode
    {
        /// <summary>
        /// Open Loop = 1
        /// </summary>
        public static long OpenLoop = 1;
    }
}
