namespace FenveZa.Database.HeliumPlugins
{
    /// <summary>
    /// Describes the control type settings for the device.
    /// </summary>
    public static class HeliumControl
    {
        /// <summary>
        /// Describes the standard mode settings.
        /// </summary>
        public static long LoadStandard = 1;

        /// <summary>
        /// Describes the US mode setting.
        /// </summary>
        public static long LoadUs = 2;
    }
}
