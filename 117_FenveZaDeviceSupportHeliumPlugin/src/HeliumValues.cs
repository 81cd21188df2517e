namespace FenveZa.DeviceSupport.Helium.Plugins
{
    /// <summary>
    /// Operational value limits.
    /// Current valid range 101-999
    /// </summary>
    public static class HeliumValues
    {
        /// <summary>
        /// Minimum Option Indentifier = 101
        /// </summary>
        public static int MinimumOptionIndentifier = 101;

        /// <summary>
        /// Maximum Option Indentifier = 999
        /// </summary>
        public static int MaximumOptionIndentifier = 999;
    }
}
