/*
 * Holds the single analogue reference 1 I/O setting name.
 */
namespace RENLEZA.Aoi.Fields.HandOffAuto.F600
{
    public enum HandOffAutoAnalogInputIo
    {
        AnalogueRef1,
    }
}
