/*
 * Single key for the pump control word watchdog timeout.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum ControlWordWatchdogField
    {
        PumpControlWordWatchdogTimeout
    }
}
