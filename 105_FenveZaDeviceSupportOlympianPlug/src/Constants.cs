/*
 * Holds the numeric codes the Olympian plugins compare against, plus PendingRegion, the one piece
 * of shared mutable state. PendingRegion is written by Property.Mode.SetProperty and, being
 * static, is shared by every device handled in the process. OlympianMode is read by Property.Mode
 * to decide whether mode-dependent parameters get monitored.
 */
namespace FenveZa.DeviceSupport.Olympian.Plugins
{
    /// <summary>
    /// Both properties are cleared to null and 0 at the start of each Mode.SetProperty call that
    /// receives two enum arguments. They are set to that call's second enum and scope only when the
    /// device's value provider is a comms provider.
    /// </summary>
    public static class PendingRegion
    {
        public static Parameters.IEnum Region { get; set; }
        public static Devices.DefaultScope Scope { get; set; }
    }

    public static class OlympianMode
    {
        /// <summary>
        /// Property.Mode.AddRemoveModeDependentParametersOnPoll compares device.Mode.Value with
        /// this value, and only a match leads to any monitoring.
        /// </summary>
        public static long OpenLoop = 1;
        public static long RfcA = 2;
    }

    public static class OlympianControl
    {
        public static long NvSave = 1000;
        public static long NvSaveForce = 1001;
        public static long ResetAllOptions = 1070;
        public static long LoadStandard = 1233;
        public static long LoadStandardExceptOptions = 1234;
        public static long LoadUs = 1244;
        public static long LoadUsExceptOptions = 1245;
        public static long ResetTrip = 1299;
    }

    public static class OlympianValues
    {
        public static int MinimumOptionIndentifier = 101;
        public static int MaximumOptionIndentifier = 999;
    }

    public static class OlympianUnits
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
