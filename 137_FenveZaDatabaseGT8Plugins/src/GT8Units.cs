/*
 * Maps unit names to the long codes used with device variables. They fall into position, speed,
 * acceleration and jerk groups, and three of those groups have both a general and a closed-loop
 * entry. The fields are static but assignable, so nothing fixes their values at runtime.
 */
using FenveZa.DatabaseClient;

namespace FenveZa.Database.GT8Plugins
{
    /// <summary>
    /// Defines the units map integers to use with DeviceVariable's.
    /// </summary>
    public static class GT8Units
    {
        /// <summary>
        /// The codes skip 3, 4, 6, 7, 10, 13 and 14, so they cannot be treated as a dense index.
        /// </summary>
        public static long Blank = 0L;
        public static long CustomUnit = 1L;

        public static long Millimetres = 2L;

        public static long Revolutions = 5L;

        public static long GeneralPositionUnit = 8L;

        public static long MillimetresPerSecond = 9L;

        public static long RevolutionsPerMinute = 11L;

        public static long Hertz = 12L;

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
