namespace FenveZa.Database.LANTERIXPlugins
{
    /// <summary>
    /// The LANTERIX drive control mode values (the GT8 values of GT8Mode) the plug-ins compare the
    /// device mode with.
    /// </summary>
    public static class GT8LanterixMode
    {
        public static long RfcS = 3;
    }
}
