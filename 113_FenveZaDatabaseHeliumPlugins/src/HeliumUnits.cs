namespace FenveZa.Database.HeliumPlugins
{
    /// <summary>
    /// Defines the units used by the device.
    /// </summary>
    public static class HeliumUnits
    {
        /// <summary>
        /// Describes the no unit setting.
        /// </summary>
        public static long Blank = 0;

        /// <summary>
        /// Describes the custom unit setting.
        /// </summary>
        public static long CustomUnit = 1;

        /// <summary>
        /// Describes the millimetre position unit.
        /// </summary>
        public static long Millimetres = 2;

        /// <summary>
        /// Describes the revolutions position unit.
        /// </summary>
        public static long Revolutions = 5;

        /// <summary>
        /// Describes the general purpose position unit setting used in advanced control enabled devices only.
        /// </summary>
        public static long GeneralPositionUnit = 8;

        /// <summary>
        /// Describes the millimetres per second speed unit.
        /// </summary>
        public static long MillimetresPerSecond = 9;

        /// <summary>
        /// Describes the revolutions per minute speed unit.
        /// </summary>
        public static long RevolutionsPerMinute = 11;

        /// <summary>
        /// Describes the hertz speed unit.
        /// </summary>
        public static long Hertz = 12;

        /// <summary>
        /// Describes the general purpose speed unit setting used in advanced control enabled devices only.
        /// </summary>
        public static long GeneralSpeedUnit = 15;

        /// <summary>
        /// Describes the closed loop speed unit setting used in advanced control enabled devices only.
        /// </summary>
        public static long ClosedLoopSpeedUnit = 16;

        /// <summary>
        /// Describes the seconds per 1000 millimetres per second acceleration setting.
        /// </summary>
        public static long SecondsPer1000MillimetresPerSecond = 17;

         /// <summary>
        /// Describes the user units per millisecond squared acceleration setting.
        /// </summary>
        public static long UserUnitsPerMillisecondSquared = 18;

        /// <summary>
        /// Describes the seconds per 1000 revolutions per minute acceleration setting.
        /// </summary>
        public static long SecondsPer1000Rpm = 19;

        /// <summary>
        /// Describes the seconds per 100 hertz acceleration setting.
        /// </summary>
        public static long SecondsPer100Hertz = 20;

        /// <summary>
        /// Describes the general purpose acceleration unit setting used in advanced control enabled devices only.
        /// </summary>
        public static long GeneralAccelerationUnit = 21;

        /// <summary>
        /// Describes the closed loop acceleration unit setting used in advanced control enabled devices only.
        /// </summary>
        public static long ClosedLoopAccelerationUnit = 22;

        /// <summary>
        /// Describes the seconds squared per 1000 millimetres per second jerk setting.
        /// </summary>
        public static long SecondsSquaredPer1000MillimetresPerSecond = 23;

        /// <summary>
        /// Describes the seconds squared per user units per millisecond jerk setting.
        /// </summary>
        public static long SecondsSquaredPerUserUnitsPerMillisecond = 24;

        /// <summary>
        /// Describes the seconds squared per 1000 revolutions per minute jerk setting.
        /// </summary>
        public static long SecondsSquaredPer1000Rpm = 25;

        /// <summary>
        /// Describes the seconds squared per 100 hetz jerk setting.
        /// </summary>
        public static long SecondsSquaredPer100Hertz = 26;

        /// <summary>
        /// Describes the general purpose jerk setting used in advanced control enabled devices only.
        /// </summary>
        public static long GeneralJerkUnit = 27;

        /// <summary>
        /// Describes the closed loop jerk setting used in advanced control enabled and closed loop modes only.
        /// </summary>
        public static long ClosedLoopJerkUnit = 28;
    }
}
