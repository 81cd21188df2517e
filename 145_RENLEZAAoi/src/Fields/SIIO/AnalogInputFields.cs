/*
 * Names the destination fields of analogue inputs 1 to 3 for SIIO.
 */
namespace RENLEZA.Aoi.Fields.SIIO
{
    public enum AnalogInputFields
    {
        AnalogueInput1Destination,
        AnalogueInput2Destination,
        AnalogueInput3Destination
    }
}
