/*
 * Keys for software version, time and power software version, numbered 0 to 2.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.SolarPump
{
    public enum SolarPumpField
    {
        SoftwareVersion,
        Time,
        PowerSoftwareVersion
    }
}
