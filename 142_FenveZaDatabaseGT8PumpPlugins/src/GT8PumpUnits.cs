/*
 * Numeric GT8 unit codes for position, speed, acceleration and jerk values, plus a PID unit.
 * Speed, acceleration and jerk each have a general and a closed-loop code. These are public static
 * long fields, not const, so callers read the field's value at run time instead of having it
 * compiled into them.
 */
namespace FenveZa.Database.GT8PumpPlugins
{
    /// <summary>
    /// The GT8 unit codes (as the GT8 plug-ins' GT8Units) the pump plug-ins convert between;
    /// GeneralPidUnit is the pump's PID unit.
    /// </summary>
    public static class GT8PumpUnits
    {
        public static long Blank = 0;

        public static long Millimetres = 2;

        public static long Revolutions = 5;

        public static long GeneralPositionUnit = 8;

        public static long MillimetresPerSecond = 9;

        public static long RevolutionsPerMinute = 11;

        public static long Hertz = 12;

        public static long GeneralSpeedUnit = 15;

        public static long ClosedLoopSpeedUnit = 16;

        public static long SecondsPer1000MillimetresPerSecond = 17;

        public static long SecondsPer1000Rpm = 19;

        public static long SecondsPer100Hertz = 20;

        public static long GeneralAccelerationUnit = 21;

        public static long ClosedLoopAccelerationUnit = 22;

        public static long SecondsSquaredPer1000MillimetresPerSecond = 23;

        public static long SecondsSquaredPer1000Rpm = 25;

        public static long SecondsSquaredPer100Hertz = 26;

        public static long GeneralJerkUnit = 27;

        public static long ClosedLoopJerkUnit = 28;

        public static long GeneralPidUnit = 108;
    }
}
