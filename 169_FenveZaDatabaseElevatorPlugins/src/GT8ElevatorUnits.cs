namespace FenveZa.Database.ElevatorPlugins
{
    /// <summary>
    /// Parameter Unit Values
    /// </summary>
    public static class GT8ElevatorUnits
    {
        /// <summary>
        /// Blank
        /// </summary>
        public static long Blank = 0;

        /// <summary>
        /// CustomUnit
        /// </summary>
        public static long CustomUnit = 1;

        /// <summary>
        /// mm
        /// </summary>
        public static long Millimetres = 2;

        /// <summary>
        /// revs
        /// </summary>
        public static long Revolutions = 5;

        /// <summary>
        /// Our
        /// </summary>
        public static long GeneralPositionUnit = 8;

        /// <summary>
        /// mm/s
        /// </summary>
        public static long MillimetresPerSecond = 9;

        /// <summary>
        /// rpm
        /// </summary>
        public static long RevolutionsPerMinute = 11;

        /// <summary>
        /// Hz
        /// </summary>
        public static long Hertz = 12;

        /// <summary>
        /// our/s
        /// </summary>
        public static long GeneralSpeedUnit = 15;

        /// <summary>
        /// rad/s
        /// </summary>
        public static long ClosedLoopSpeedUnit = 16;

        /// <summary>
        /// s/1000 mm/s
        /// </summary>
        public static long SecondsPer1000MillimetresPerSecond = 17;

        /// <summary>
        /// our/ms^2
        /// </summary>
        public static long UserUnitsPerMillisecondSquared = 18;

        /// <summary>
        /// s/1000 rpm
        /// </summary>
        public static long SecondsPer1000Rpm = 19;

        /// <summary>
        /// s/100 Hz
        /// </summary>
        public static long SecondsPer100Hertz = 20;

        /// <summary>
        /// our/s^2
        /// </summary>
        public static long GeneralAccelerationUnit = 21;

        /// <summary>
        /// rad/s^2
        /// </summary>
        public static long ClosedLoopAccelerationUnit = 22;

        /// <summary>
        /// s^2/1000 mm/s
        /// </summary>
        public static long SecondsSquaredPer1000MillimetresPerSecond = 23;

        /// <summary>
        /// s^2/our
        /// </summary>
        public static long SecondsSquaredPerUserUnitsPerMillisecond = 24;

        /// <summary>
        /// s^2/1000 rpm
        /// </summary>
        public static long SecondsSquaredPer1000Rpm = 25;

        /// <summary>
        /// s^2/100 Hz
        /// </summary>
        public static long SecondsSquaredPer100Hertz = 26;

        /// <summary>
        /// our/s^3
        /// </summary>
        public static long GeneralJerkUnit = 27;

        /// <summary>
        /// rad/s^3
        /// </summary>
        public static long ClosedLoopJerkUnit = 28;
    }
}
