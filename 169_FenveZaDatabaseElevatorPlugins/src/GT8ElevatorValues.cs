namespace FenveZa.Database.ElevatorPlugins
{
    /// <summary>
    /// Various values
    /// </summary>
    public static class GT8ElevatorValues
    {
        /// <summary>
        /// Minimum option parameter installed into parameter database identifier value
        /// </summary>
        public static int MinimumOptionIndentifier = 101;

        /// <summary>
        /// Maximum option parameter installed into parameter database identifier value
        /// </summary>
        public static int MaximumOptionIndentifier = 999;
    }
}
