namespace FenveZa.Database.GT8PumpPlugins
{
    /// <summary>
    /// The GT8 drive set-up codes (as the GT8 plug-ins' GT8Control) the pump plug-ins write to
    /// ParameterMm00.
    /// </summary>
    public static class GT8PumpControl
    {
        public static long LoadStandard = 1233;

        public static long LoadStandardExceptOptions = 1234;

        public static long LoadUs = 1244;

        public static long LoadUsExceptOptions = 1245;

        public static long ChangeModeLoadStandard = 1253;

        public static long ChangeModeLoadUs = 1254;

        public static long ChangeModeLoadStandardExceptOptions = 1255;

        public static long ChangeModeLoadUsExceptOptions = 1256;
    }
}
