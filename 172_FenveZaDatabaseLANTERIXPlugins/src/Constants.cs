//--------------------------------------------------------------
namespace FenveZa.Database.LANTERIXPlugins
{
    //--------------------------------------------------------------
    public static class GT8Mode
    {
        //--------------------------------------------------------------
        public static long OpenLoop = 1;
        /// <summary>
        /// These mode codes run in order from 1 (OpenLoop) to 4. Each is a static long field rather
        /// than a const, so callers read its value from this class at run time instead of having it
        /// copied into their own assembly.
        /// </summary>
        public static long RfcA = 2;
        public static long RfcS = 3;
        public static long Regen = 4;
    }
    //--------------------------------------------------------------
    public static class GT8Control
    {
        //--------------------------------------------------------------
        public static long NvSave = 1000;
        /// <summary>
        /// Control codes are spread out rather than consecutive. Force and ExceptOptions variants
        /// sit one above their base code, as in 1000/1001.
        /// </summary>
        public static long NvSaveForce = 1001;
        public static long ResetAllOptions = 1070;
        public static long LoadStandard = 1233;
        public static long LoadStandardExceptOptions = 1234;
        public static long LoadUs = 1244;
        public static long LoadUsExceptOptions = 1245;
        /// <summary>
        /// The four ChangeMode codes fill 1253 to 1256. Their order is Standard, Us,
        /// StandardExceptOptions, UsExceptOptions, which differs from the Load codes, where each
        /// ExceptOptions form follows its base directly (1233/1234, 1244/1245).
        /// </summary>
        public static long ChangeModeLoadStandard = 1253;
        public static long ChangeModeLoadUs = 1254;
        public static long ChangeModeLoadStandardExceptOptions = 1255;
        public static long ChangeModeLoadUsExceptOptions = 1256;
        /// <summary>
        /// ResetTrip is the highest control code here, 299 above NvSave.
        /// </summary>
        public static long ResetTrip = 1299;
    }
    //--------------------------------------------------------------
    /// <summary>
    /// Constant Values
    /// </summary>
    public static class GT8Values
    {
        /// <summary>
        /// Unlike the other constants, these two bounds are int rather than long, and their values
        /// differ by 898.
        /// </summary>
        public static int MinimumOptionIndentifier = 101;
        public static int MaximumOptionIndentifier = 999;
    }
    //--------------------------------------------------------------------
    public static class GT8Units
    {
        //--------------------------------------------------------------
        // General Units Values
        //--------------------------------------------------------------
        public static long Blank = 0;
        /// <summary>
        /// Unit codes are grouped by quantity, and the numbering has gaps (3, 4, 6, 7, 10, 13, 14),
        /// so a code cannot be used as a dense array index.
        /// </summary>
        public static long CustomUnit = 1;
        public static long Millimetres = 2;
        public static long Revolutions = 5;
        //--------------------------------------------------------------
        // Position Units
        public static long GeneralPositionUnit = 8;
        //--------------------------------------------------------------
        // Speed Units
        //--------------------------------------------------------------
        public static long MillimetresPerSecond = 9;
        public static long RevolutionsPerMinute = 11;
        public static long Hertz = 12;
        public static long GeneralSpeedUnit = 15;
        /// <summary>
        /// Speed, acceleration and jerk each end with a General code followed by a ClosedLoop code:
        /// 15/16, 21/22 and 27/28.
        /// </summary>
        public static long ClosedLoopSpeedUnit = 16;
        //--------------------------------------------------------------
        // Acceleration Units
        //--------------------------------------------------------------
        public static long SecondsPer1000MillimetresPerSecond = 17;
        public static long UserUnitsPerMillisecondSquared = 18;
        public static long SecondsPer1000Rpm = 19;
        public static long SecondsPer100Hertz = 20;
        public static long GeneralAccelerationUnit = 21;
        public static long ClosedLoopAccelerationUnit = 22;
        //--------------------------------------------------------------
        // Jerk Units
        //--------------------------------------------------------------
        public static long SecondsSquaredPer1000MillimetresPerSecond = 23;
        /// <summary>
        /// The jerk codes list the same unit bases in the same order as the acceleration codes, so
        /// each jerk code is its acceleration code plus 6. For example, SecondsPer1000Rpm 19 pairs
        /// with SecondsSquaredPer1000Rpm 25.
        /// </summary>
        public static long SecondsSquaredPerUserUnitsPerMillisecond = 24;
        public static long SecondsSquaredPer1000Rpm = 25;
        public static long SecondsSquaredPer100Hertz = 26;
        public static long GeneralJerkUnit = 27;
        public static long ClosedLoopJerkUnit = 28;
    }
}
