namespace FenveZa.Database.GT8PumpPlugins
{
    /// <summary>
    /// The GT8 drive control mode values (as the GT8 plug-ins' GT8Mode) the pump plug-ins compare
    /// the device mode with.
    /// </summary>
    public static class GT8PumpMode
    {
        public static long OpenLoop = 1;

        public static long RfcA = 2;

        public static long RfcS = 3;
    }
}
