namespace FenveZa.Database.HsGT8Plugins
{

    /// <summary>
    /// A static class containing various GT8 control values.
    /// It was decided that a static class is required to avoid the issues caused by repeatedly loading the values instead of
    /// checking if they are loaded.
    ///
    /// this class is publicly accessible as it can be beneficial for developers to use the variables in their code
    /// </summary>
    public static class GT8Control
    {
        /// <summary>
        /// A Non Volatile memory control trip instance that has a value representative of the HSGT8 option
        /// </summary>
        public static long NvSave = 1000L;
        /// <summary>
        /// A Non Volatile memory control trip instance that has a value representative of the HSGT8 option
        /// </summary>
        public static long NvSaveForce = 1001L;
        /// <summary>
        /// A Control option trip instance that has a value representative of the HSGT8 option
        /// </summary>
        public static long ResetAllOptions = 1070L;
        /// <summary>
        /// A Drive Set up trip instance that has a value representative of the HSGT8 option
        /// </summary>
        public static long LoadStandard = 1233L;
        /// <summary>
        /// A Drive Set up trip instance that has a value representative of the HSGT8 option
        /// </summary>
        public static long LoadStandardExceptOptions = 1234L;
        /// <summary>
        /// A Drive Set up trip instance that has a value representative of the HSGT8 option
        /// </summary>
        public static long LoadUs = 1244L;
        /// <summary>
        /// A Drive Set up trip instance that has a value representative of the HSGT8 option
        /// </summary>
        public static long LoadUsExceptOptions = 1245L;
        /// <summary>
        /// A Drive Set up trip instance that has a value representative of the HSGT8 option
        /// </summary>
        public static long ChangeModeLoadStandard = 1253L;
        /// <summary>
        /// A Drive Set up trip instance that has a value representative of the HSGT8 option
        /// </summary>
        public static long ChangeModeLoadUs = 1254L;
        /// <summary>
        /// A Drive Set up trip instance that has a value representative of the HSGT8 option
        /// </summary>
        public static long ChangeModeLoadStandardExceptOptions = 1255L;
        /// <summary>
        /// A Drive Set up trip instance that has a value representative of the HSGT8 option
        /// </summary>
        public static long ChangeModeLoadUsExceptOptions = 1256L;
        /// <summary>
        /// A Drive Trip instance that has a value representative of the HSGT8 option
        /// </summary>
        public static long ResetTrip = 1299L;
    }
}
