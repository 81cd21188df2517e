using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins
{
    /// <summary>
    /// Workaround class for Rfc-I devices, to allow the correct region to be selected.
    /// This will be changed to IDeviceConfiguration Region when that has been added, but
    /// this approach will allow 09.2 applications to work.
    /// </summary>
    public static class PendingRegion
    {
        /// <summary>
        /// Gets or sets the region. React to this in the OnStatusChanged event
        /// </summary>
        /// <value>
        /// The region.
        /// </value>
        public static IEnum Region { get; set; }

        /// <summary>
        /// Gets or sets the pending scope. Used for previewing settings 
        /// </summary>
        /// <value>
        /// The scope.
        /// </value>
        public static DefaultScope Scope { get; set; }
    }

    /// <summary>
    /// Possible types of drive (Pr 11.31)
    /// </summary>
    public static class OlympianMode
    {
        /// <summary>
        /// RFC-A drive
        /// </summary>
        public static long RfcA = 2;
    }

    /// <summary>
    /// Device Control Parameter values
    /// </summary>
    public static class OlympianControl
    {
        /// <summary>
        /// Nv save Value
        /// </summary>
        public static long NvSave = 1000;

        /// <summary>
        /// Nv save Value for Controller
        /// </summary>
        public static long NvSaveForce = 1001;

        /// <summary>
        /// Reset all options to their default values
        /// </summary>
        public static long ResetAllOptions = 1070;

        /// <summary>
        /// Reset drive to standard default settings
        /// </summary>
        public static long LoadStandard = 1233;

        /// <summary>
        /// Reset drive to standard default settings, exclude all options (to Pr 15.15 equivalent)
        /// </summary>
        public static long LoadStandardExceptOptions = 1234;

        /// <summary>
        /// Reset drive to US default settings
        /// </summary>
        public static long LoadUs = 1244;

        /// <summary>
        /// Reset drive to US default settings, exclude all options (to Pr 15.21 equivalent)
        /// </summary>
        public static long LoadUsExceptOptions = 1245;

        /// <summary>
        /// Reset the drive at a non-active error
        /// </summary>
        public static long ResetTrip = 1299;
    }

    /// <summary>
    /// Value constants used for option slot identifiers
    /// </summary>
    public static class OlympianValues
    {
        /// <summary>
        /// Smallest useful value for an option slot
        /// </summary>
        public static int MinimumOptionIndentifier = 101;

        /// <summary>
        /// Largest useful value for an option slot
        /// </summary>
        public static int MaximumOptionIndentifier = 999;
    }

    /// <summary>
    /// Possible units for a parameter
    /// </summary>
    public static class OlympianUnits
    {
        /// <summary>
        /// No units
        /// </summary>
        public static long Blank = 0;

        /// <summary>
        /// Custom units
        /// </summary>
        public static long CustomUnit = 1;

        /// <summary>
        /// Millimetres as units
        /// </summary>
        public static long Millimetres = 2;

        /// <summary>
        /// Revolutions as units
        /// </summary>
        public static long Revolutions = 5;

        /// <summary>
        /// General parameter positon
        /// </summary>
        public static long GeneralPositionUnit = 8;

        /// <summary>
        /// Millimetres per second
        /// </summary>
        public static long MillimetresPerSecond = 9;

        /// <summary>
        /// Revolutions per minute
        /// </summary>
        public static long RevolutionsPerMinute = 11;

        /// <summary>
        /// Hertz
        /// </summary>
        public static long Hertz = 12;

        /// <summary>
        /// General parameter speed
        /// </summary>
        public static long GeneralSpeedUnit = 15;

        /// <summary>
        /// Units related to the closed loop parameter speed
        /// </summary>
        public static long ClosedLoopSpeedUnit = 16;

        /// <summary>
        /// Seconds per 1000 millimetres per second
        /// </summary>
        public static long SecondsPer1000MillimetresPerSecond = 17;

        /// <summary>
        /// User units per millisecond squared
        /// </summary>
        public static long UserUnitsPerMillisecondSquared = 18;

        /// <summary>
        /// Seconds per 1000 rpm
        /// </summary>
        public static long SecondsPer1000Rpm = 19;

        /// <summary>
        /// Seconds per 100 hertz
        /// </summary>
        public static long SecondsPer100Hertz = 20;

        /// <summary>
        /// General parameter acceleration
        /// </summary>
        public static long GeneralAccelerationUnit = 21;

        /// <summary>
        /// Units related to the closed loop parameter acceleration
        /// </summary>
        public static long ClosedLoopAccelerationUnit = 22;

        /// <summary>
        /// Seconds squared per 1000 millimetres per second unit
        /// </summary>
        public static long SecondsSquaredPer1000MillimetresPerSecond = 23;

        /// <summary>
        /// Seconds squared per user units per millisecond
        /// </summary>
        public static long SecondsSquaredPerUserUnitsPerMillisecond = 24;

        /// <summary>
        /// Seconds squared per 1000 rpm
        /// </summary>
        public static long SecondsSquaredPer1000Rpm = 25;

        /// <summary>
        /// Seconds squared per 100 hertz
        /// </summary>
        public static long SecondsSquaredPer100Hertz = 26;

        /// <summary>
        /// General jerk unit
        /// </summary>
        public static long GeneralJerkUnit = 27;

        /// <summary>
        /// Units related to the closed loop parameter jerk
        /// </summary>
        public static long ClosedLoopJerkUnit = 28;
    }
}
