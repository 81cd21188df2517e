namespace FenveZa.Database.HsGT8Plugins
{

    /// <summary>
    /// A static class containing the GT8 Control Mode Option Values
    /// It was decided that a static class is required to avoid the issues caused by repeatedly loading the values instead of
    /// checking if they are loaded.
    /// 
    /// this class is publicly accessible as it can be beneficial for developers to use the variables in their code
    /// </summary>
    public static class GT8Mode
    {
        /// <summary>
        /// A drive control mode instance that has a value representative of the HSGT8 open loop mode
        /// </summary>
        public static long OpenLoop = 1L;
        /// <summary>
        /// A drive control mode instance that has a value representative of the HSGT8 RFC-A mode
        /// </summary>
        public static long RfcA = 2L;
        /// <summary>
        /// A drive control mode instance that has a value representative of the HSGT8 RFC-S mode
        /// </summary>
        public static long RfcS = 3L;
        /// <summary>
        /// A drive control mode instance that has a value representative of the HSGT8 regen mode
        /// </summary>
        public static long Regen = 4L;
    }
}
