/*
 * Value monitoring keys for analogue inputs 1 to 3, numbered 0 to 2.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum AutoAndManualValueMonitoringField
    {
        AnalogueInput1,
        AnalogueInput2,
        AnalogueInput3
    }
}
