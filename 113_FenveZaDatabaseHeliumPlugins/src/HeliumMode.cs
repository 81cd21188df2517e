namespace FenveZa.Database.HeliumPlugins
{
    /// <summary>
    /// Defines the mode supported by the device.
    /// </summary>
    public static class HeliumMode
    {
        /// <summary>
        /// Describes the open loop mode setting in the device.
        /// </summary>
        public static long OpenLoop = 1;
    }
}
