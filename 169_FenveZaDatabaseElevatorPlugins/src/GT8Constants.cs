/*
 * Names groups of numeric codes as public static fields: four mode values, a set of control
 * values, a pair of option identifier bounds, and unit codes. There is no logic here. Callers read
 * each code by class and field name.
 */
namespace FenveZa.Database.ElevatorPlugins
{
    /// <summary>
    /// Mode codes run consecutively from 1 to 4.
    /// </summary>
    public static class GT8Mode
    {
        public static long OpenLoop = 1;
        public static long RfcA = 2;
        public static long RfcS = 3;
        public static long Regen = 4;
    }
    
    /// <summary>
    /// Every control code lies between 1000 and 1299, above GT8Values.MaximumOptionIndentifier
    /// (999), so none falls inside the option identifier range.
    /// </summary>
    public static class GT8Control
    {
        public static long NvSave = 1000;
        public static long NvSaveForce = 1001;
        public static long ResetAllOptions = 1070;
        public static long LoadStandard = 1233;
        public static long LoadStandardExceptOptions = 1234;
        public static long LoadUs = 1244;
        public static long LoadUsExceptOptions = 1245;
        public static long ChangeModeLoadStandard = 1253;
        public static long ChangeModeLoadUs = 1254;
        public static long ChangeModeLoadStandardExceptOptions = 1255;
        public static long ChangeModeLoadUsExceptOptions = 1256;
        public static long ResetTrip = 1299;
    }

    /// <summary>
    /// These bounds are int while the other groups use long, so comparing them with those codes
    /// widens the int to long.
    /// </summary>
    public static class GT8Values
    {
        public static int MinimumOptionIndentifier = 101;
        public static int MaximumOptionIndentifier = 999;
    }
    
    /// <summary>
    /// Unit codes are not contiguous: 3, 4, 6, 7, 10, 13 and 14 have no name here, and 0 is Blank.
    /// </summary>
    public static class GT8Units
    {
        public static long Blank = 0;
        public static long CustomUnit = 1;
        public static long Millimetres = 2;
        public static long Revolutions = 5;
        public static long GeneralPositionUnit = 8;
        public static long MillimetresPerSecond = 9;
        public static long RevolutionsPerMinute = 11;
        public static long Hertz = 12;
        public static long GeneralSpeedUnit = 15;
        public static long ClosedLoopSpeedUnit = 16;
        public static long SecondsPer1000MillimetresPerSecond = 17;
        public static long UserUnitsPerMillisecondSquared = 18;
        public static long SecondsPer1000Rpm = 19;
        public static long SecondsPer100Hertz = 20;
        public static long GeneralAccelerationUnit = 21;
        public static long ClosedLoopAccelerationUnit = 22;
        public static long SecondsSquaredPer1000MillimetresPerSecond = 23;
        public static long SecondsSquaredPerUserUnitsPerMillisecond = 24;
        public static long SecondsSquaredPer1000Rpm = 25;
        public static long SecondsSquaredPer100Hertz = 26;
        public static long GeneralJerkUnit = 27;
        public static long ClosedLoopJerkUnit = 28;
    }
}
