namespace FenveZa.Database.HeliumPlugins
{
    /// <summary>
    /// Defines limits and minimum values.
    /// </summary>
    public static class HeliumValues
    {
        /// <summary>
        /// Describes the minimum option indentifier.
        /// </summary>
        public static int MinimumOptionIndentifier = 101;

        /// <summary>
        /// Describes the maximum option indentifier.
        /// </summary>
        public static int MaximumOptionIndentifier = 999;
    }
}
