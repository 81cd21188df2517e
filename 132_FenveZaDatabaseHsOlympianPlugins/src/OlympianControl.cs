namespace FenveZa.Database.HsOlympianPlugins
{
    /// <summary>
    /// Inverter controls for the Olympian plugin
    /// </summary>
    public static class OlympianControl
    {
        /// <summary>
        /// Saves the current parameters to non-volatile memory, without forcing a re-send of any parameters
        /// </summary>
        public static long NvSave = 1000;

        /// <summary>
        /// Saves the current parameters to non-volatile memory
        /// </summary>
        public static long NvSaveForce = 1001;

        /// <summary>
        /// Resets all options to their default values
        /// </summary>
        public static long ResetAllOptions = 1070;

        /// <summary>
        /// Loads the default values for all EU motor parameters
        /// </summary>
        public static long LoadStandard = 1233;

        /// <summary>
        /// Loads the default values for all EU motor parameters, but does not reset any options.
        /// </summary>
        public static long LoadStandardExceptOptions = 1234;

        /// <summary>
        /// Loads the default values for all US motor parameters
        /// </summary>
        public static long LoadUs = 1244;

        /// <summary>
        /// Loads the default values for all US motor parameters, but does not reset any options.
        /// </summary>
        public static long LoadUsExceptOptions = 1245;

        /// <summary>
        /// Resets an inverter Trip, without powering down and restarting
        /// </summary>
        public static long ResetTrip = 1299;
    }
}
