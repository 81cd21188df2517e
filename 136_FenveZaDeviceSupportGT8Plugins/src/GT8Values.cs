namespace FenveZa.DeviceSupport.GT8.Plugins
{
    /// <summary>
    /// Helper class to keep all magic number values in one place for ease of configuration.
    /// </summary>
    public static class GT8Values
    {
        /// <summary>
        /// This is the lowest manufacturer parameter identifer. 
        /// </summary>
        public static int MinimumOptionIndentifier = 101;

        /// <summary>
        /// This is the highest manufacturer parameter identifier.
        /// </summary>
        public static int MaximumOptionIndentifier = 999;
    }
}
