/*
 * Holds the numeric control-word codes that stand for drive actions, as static long fields of one
 * class. The fields are neither readonly nor const, so any code can reassign them.
 */
using FenveZa.Devices;

namespace FenveZa.Database.GT8Plugins
{
    /// <summary>
    /// Defines the control word value to use with the actions.
    /// </summary>
    public static class GT8Control
    {
        public static long NvSave = 1000L;
        public static long NvSaveForce = 1001L;
        public static long ResetAllOptions = 1070L;
        /// <summary>
        /// LoadStandard and LoadUs each pair with an ExceptOptions code one higher: 1233/1234 and
        /// 1244/1245.
        /// </summary>
        public static long LoadStandard = 1233L;
        public static long LoadStandardExceptOptions = 1234L;
        public static long LoadUs = 1244L;
        public static long LoadUsExceptOptions = 1245L;
        public static long ChangeModeLoadStandard = 1253L;
        public static long ChangeModeLoadUs = 1254L;
        public static long ChangeModeLoadStandardExceptOptions = 1255L;
        public static long ChangeModeLoadUsExceptOptions = 1256L;
        public static long ResetTrip = 1299L;
    }
}
