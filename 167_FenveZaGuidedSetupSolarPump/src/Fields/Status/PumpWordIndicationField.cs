/*
 * Pump control, status and alarm word keys, numbered 0 to 2.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Status
{
    public enum PumpWordIndicationField
    {
        PumpControlWord,
        PumpStatusWord,
        PumpAlarmWord
    }
}
