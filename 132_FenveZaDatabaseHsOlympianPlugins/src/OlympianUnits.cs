namespace FenveZa.Database.HsOlympianPlugins
{
    /// <summary>
    /// The units that are supported by the Olympian plugin
    /// </summary>
    public static class OlympianUnits
    {
        /// <summary>
        /// No units to be used for the parameter
        /// </summary>
        public static long Blank = 0;

        /// <summary>
        /// The custom unit setting 
        /// </summary>
        public static long CustomUnit = 1;

        /// <summary>
        /// Millimetres unit for position
        /// </summary>
        public static long Millimetres = 2;

        /// <summary>
        /// Revolutions
        /// </summary>
        public static long Revolutions = 5;

        /// <summary>
        /// General position unit
        /// </summary>
        public static long GeneralPositionUnit = 8;

        /// <summary>
        /// Millimetres Per Second
        /// </summary>
        public static long MillimetresPerSecond = 9;

        /// <summary>
        /// Revolutions per minute
        /// </summary>
        public static long RevolutionsPerMinute = 11;

        /// <summary>
        /// Hertz velocity unit
        /// </summary>
        public static long Hertz = 12;

        /// <summary>
        /// General velocity unit
        /// </summary>
        public static long GeneralSpeedUnit = 15;

        /// <summary>
        /// Closed loop general velocity unit
        /// </summary>
        public static long ClosedLoopSpeedUnit = 16;

        /// <summary>
        /// Seconds per 1000(Millimetres Per Second)
        /// </summary>
        public static long SecondsPer1000MillimetresPerSecond = 17;

        /// <summary>
        /// User Units Per Millisecond Squared
        /// </summary>
        public static long UserUnitsPerMillisecondSquared = 18;

        /// <summary>
        /// Seconds per 1000 rpm
        /// </summary>
        public static long SecondsPer1000Rpm = 19;

        /// <summary>
        /// Seconds per 100(Hertz)
        /// </summary>
        public static long SecondsPer100Hertz = 20;

        /// <summary>
        /// General acceleration unit
        /// </summary>
        public static long GeneralAccelerationUnit = 21;

        /// <summary>
        /// Closed loop acceleration unit
        /// </summary>
        public static long ClosedLoopAccelerationUnit = 22;

        /// <summary>
        /// seconds squared per 1000(Millimetres Per Second)
        /// </summary>
        public static long SecondsSquaredPer1000MillimetresPerSecond = 23;

        /// <summary>
        /// Seconds squared per User Units Per Millisecond
        /// </summary>
        public static long SecondsSquaredPerUserUnitsPerMillisecond = 24;

        /// <summary>
        /// seconds squared per 1000(revolutions Per Minute)
        /// </summary>
        public static long SecondsSquaredPer1000Rpm = 25;

        /// <summary>
        /// seconds squared per 100(Hertz)
        /// </summary>
        public static long SecondsSquaredPer100Hertz = 26;

        /// <summary>
        /// General jerk unit
        /// </summary>
        public static long GeneralJerkUnit = 27;

        /// <summary>
        /// Closed loop jerk unit
        /// </summary>
        public static long ClosedLoopJerkUnit = 28;
    }
}
