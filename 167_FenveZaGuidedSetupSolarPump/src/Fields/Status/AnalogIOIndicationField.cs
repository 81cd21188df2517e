/*
 * Status keys for analogue inputs 1 to 3, numbered 0 to 2.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Status
{
    public enum AnalogIOIndicationField
    {
        AnalogueInput1,
        AnalogueInput2,
        AnalogueInput3
    }
}
