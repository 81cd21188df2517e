namespace FenveZa.Database.ElevatorPlugins
{
    /// <summary>
    /// Control Word Settings Values
    /// </summary>
    public static class GT8ElevatorControl
    {

        /// <summary>
        /// Save Parameters to Nonvolatile
        /// </summary>
        public static long NvSave = 1000;

        /// <summary>
        /// Save Force Parameters to Nonvolatile
        /// </summary>
        public static long NvSaveForce = 1001;

        /// <summary>
        /// Reset all Option Parameters to default values
        /// </summary>
        public static long ResetAllOptions = 1070;

        /// <summary>
        /// Load Standard and reset all options to default
        /// </summary>
        public static long LoadStandard = 1233;

        /// <summary>
        /// Load Standard Except Options &amp;Cubicle
        /// </summary>
        public static long LoadStandardExceptOptions = 1234;

        /// <summary>
        /// Load US and reset all options to default &amp;Cubicle
        /// </summary>
        public static long LoadUs = 1244;

        /// <summary>
        /// Load US Except Options
        /// </summary>
        public static long LoadUsExceptOptions = 1245;

        /// <summary>
        /// Change Mode Load Standard
        /// </summary>
        public static long ChangeModeLoadStandard = 1253;

        /// <summary>
        /// Change Mode Load US
        /// </summary>
        public static long ChangeModeLoadUs = 1254;

        /// <summary>
        /// Change Mode Load Standard Except Options
        /// </summary>
        public static long ChangeModeLoadStandardExceptOptions = 1255;

        /// <summary>
        /// Change Mode Load US Except Options
        /// </summary>
        public static long ChangeModeLoadUsExceptOptions = 1256;

        /// <summary>
        /// Trip Reset
        /// </summary>
        public static long ResetTrip = 1299;
    }
}
