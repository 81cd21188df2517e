using System.ComponentModel;

namespace FenveZa.PRG_Viewer
{
    /// <summary>
    /// Device types
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// The Description text is the display label and may differ from the member name, as with
        /// LANTERIX.
        /// </summary>
        [Description("Commander Integrated")]
        CommanderIntegrated,
        [Description("Copeland Scroll")]
        LANTERIX,
        [Description("Digitax")]
        Digitax,
        [Description("Elevator")]
        Elevator,
        [Description("EVC")]
        EVC,
        [Description("General Purpose")]
        GeneralPurpose,
        [Description("High Performance")]
        HighPerformance,
        [Description("High Speed")]
        HighSpeed,
        [Description("HVAC")]
        HVAC,
        [Description("Option Module")]
        OptionModule,
        [Description("Power Drive")]
        PowerDrive,
        [Description("Pump Drive")]
        PumpDrive,
        [Description("Safety")]
        Safety,
        /// <summary>
        /// Members carry no explicit values, so inserting one in the middle renumbers every later
        /// member.
        /// </summary>
        [Description("Other")]
        Other
    }

    public enum NavigationDirection
    {
        /// <summary>
        /// None is the default value, so an unset direction reads as None.
        /// </summary>
        None,
        Back,
        Forward
    }
}
