/*
 * Keys for the monitored pump control, status and alarm words, numbered 0 to 2.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum AutoAndManualWordMonitoringField
    {
        PumpControlWord,
        PumpStatusWord,
        PumpAlarmWord
    }
}
