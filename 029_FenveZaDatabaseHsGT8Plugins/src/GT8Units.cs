namespace FenveZa.Database.HsGT8Plugins
{

    /// <summary>
    /// A static class containing GT8 Units for use as units in parameter type Integer32
    ///
    /// this class is publicly accessible as it can be beneficial for developers to use the variables in their code
    /// </summary>
    public static class GT8Units
    {
        /// <summary>
        /// Codes are not contiguous: values such as 3, 4, 6 and 7 have no field here, so a received
        /// unit code may match none of these fields.
        /// </summary>
        public static long Blank = 0L;
        public static long CustomUnit = 1L;
        public static long Millimetres = 2L;
        public static long Revolutions = 5L;
        public static long GeneralPositionUnit = 8L;
        public static long MillimetresPerSecond = 9L;
        public static long RevolutionsPerMinute = 11L;
        public static long Hertz = 12L;
        /// <summary>
        /// General and closed-loop units are separate codes for each of speed, acceleration and
        /// jerk.
        /// </summary>
        public static long GeneralSpeedUnit = 15L;
        public static long ClosedLoopSpeedUnit = 16L;
        public static long SecondsPer1000MillimetresPerSecond = 17L;
        public static long UserUnitsPerMillisecondSquared = 18L;
        public static long SecondsPer1000Rpm = 19L;
        public static long SecondsPer100Hertz = 20L;
        public static long GeneralAccelerationUnit = 21L;
        public static long ClosedLoopAccelerationUnit = 22L;
        public static long SecondsSquaredPer1000MillimetresPerSecond = 23L;
        public static long SecondsSquaredPerUserUnitsPerMillisecond = 24L;
        public static long SecondsSquaredPer1000Rpm = 25L;
        public static long SecondsSquaredPer100Hertz = 26L;
        public static long GeneralJerkUnit = 27L;
        public static long ClosedLoopJerkUnit = 28L;
    }
}
