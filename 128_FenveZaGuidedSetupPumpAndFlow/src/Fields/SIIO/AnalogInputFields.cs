/*
 * Names the destination fields for analogue inputs 1 to 3, values 0 to 2.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.SIIO
{
    public enum AnalogInputFields
    {
        AnalogueInput1Destination,
        AnalogueInput2Destination,
        AnalogueInput3Destination
    }
}
