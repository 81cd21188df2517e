namespace FenveZa.DeviceSupport.Helium.Plugins
{
    /// <summary>
    /// Enumeration for units values.
    /// Current valid range 0-28
    /// </summary>
    public static class HeliumUnits
    {
        /// <summary>
        /// Blank
        /// </summary>
        public static long Blank = 0;

        /// <summary>
        /// Custom Units
        /// </summary>
        public static long CustomUnit = 1;

        /// <summary>
        /// Milliemtres = 2
        /// </summary>
        public static long Millimetres = 2;

        /// <summary>
        /// Revolutions = 5
        /// </summary>
        public static long Revolutions = 5;

        /// <summary>
        /// General Position Unit = 8
        /// </summary>
        public static long GeneralPositionUnit = 8;

        /// <summary>
        /// Millimetres Per Second = 9
        /// </summary>
        public static long MillimetresPerSecond = 9;

        /// <summary>
        /// Revolutions Per Minute = 11
        /// </summary>
        public static long RevolutionsPerMinute = 11;

        /// <summary>
        /// Hertz = 12
        /// </summary>
        public static long Hertz = 12;

        /// <summary>
        /// General speed unit = 15
        /// </summary>
        public static long GeneralSpeedUnit = 15;

        /// <summary>
        /// Closed Loop speed unit = 16
        /// </summary>
        public static long ClosedLoopSpeedUnit = 16;

        /// <summary>
        /// Seconds Per 1000 Millimetres Per Second = 17
        /// </summary>
        public static long SecondsPer1000MillimetresPerSecond = 17;

        /// <summary>
        /// User Units Per Millisecond Squared = 18
        /// </summary>
        public static long UserUnitsPerMillisecondSquared = 18;

        /// <summary>
        /// Seconds Per 1000 Rpm
        /// </summary>
        public static long SecondsPer1000Rpm = 19;

        /// <summary>
        /// Seconds Per 100 Hertz
        /// </summary>
        public static long SecondsPer100Hertz = 20;

        /// <summary>
        /// General acceleration unit = 21
        /// </summary>
        public static long GeneralAccelerationUnit = 21;

        /// <summary>
        /// Closed Loop acceleration unit = 22
        /// </summary>
        public static long ClosedLoopAccelerationUnit = 22;

        /// <summary>
        /// Seconds Squared Per Thousand Millimetres Per Second
        /// </summary>
        public static long SecondsSquaredPer1000MillimetresPerSecond = 23;

        /// <summary>
        /// Seconds Squared Per User Units Per Millisecond
        /// </summary>
        public static long SecondsSquaredPerUserUnitsPerMillisecond = 24;

        /// <summary>
        /// Seconds Squared Per Thousands Rpm
        /// </summary>
        public static long SecondsSquaredPer1000Rpm = 25;

        /// <summary>
        /// Seconds Squared Per Hundred Hertz
        /// </summary>
        public static long SecondsSquaredPer100Hertz = 26;

        /// <summary>
        /// General jerk unit = 27
        /// </summary>
        public static long GeneralJerkUnit = 27;

        /// <summary>
        /// Closed Loop jerk unit = 28
        /// </summary>
        public static long ClosedLoopJerkUnit = 28;
    }
}
