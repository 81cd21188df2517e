namespace FenveZa.DeviceSupport.GT8.Plugins
{
    /// <summary>
    /// Enumeration class with name constants to allow the developer to identify the names of the values of the following parameters:
    /// 
    /// Pr mm00   Menu 11
    /// </summary>
    public static class GT8Control
    {
        /// <summary>
        /// Save changed parameters in drive NV memory for recall on power up.
        /// </summary>
        public static long NvSave = 1000;

        /// <summary>
        /// Save changed parameters in drive NV memory regardless of parameter save bit for recall on power up. Note the value of pr xx00 will revert to the saved value following the save into NV memory.
        /// </summary>
        public static long NvSaveForce = 1001;

        /// <summary>
        /// Load drive defaults including option module menus, i.e. Table of Parameters 11.46. Reset is required for some parameters to take effect. 
        /// </summary>
        public static long ResetAllOptions = 1070;
        
        /// <summary>
        /// Load standard drive defaults. All current drive parameters are replaced by their default values. Communications to the drive will be stopped during this operation and a reset will be required afterwards.
        /// </summary>
        public static long LoadStandard = 1233;

        /// <summary>
        /// Same as 1233 but not including values in optional module menus 15 to 20.
        /// </summary>
        public static long LoadStandardExceptOptions = 1234;

        /// <summary>
        /// As 1233 but US defaults against frequency range parameters. Communications to the drive will be stopped during this operation and a reset will be required afterwards.
        /// </summary>
        public static long LoadUs = 1244;

        /// <summary>
        /// 1244 except not including values in optional module menus 15 to 20.
        /// </summary>
        public static long LoadUsExceptOptions = 1245;

        /// <summary>
        /// As 1233, but change the drive mode.
        /// </summary>
        public static long ChangeModeLoadStandard = 1253;

        /// <summary>
        /// As 1244, but change the drive mode.
        /// </summary>
        public static long ChangeModeLoadUs = 1254;

        /// <summary>
        /// As 1234, but change the drive mode.
        /// </summary>
        public static long ChangeModeLoadStandardExceptOptions = 1255;

        /// <summary>
        /// As 1245, but change the drive mode.
        /// </summary>
        public static long ChangeModeLoadUsExceptOptions = 1256;

        /// <summary>
        /// Clear all trips.
        /// </summary>
        public static long ResetTrip = 1299;
    }
}
