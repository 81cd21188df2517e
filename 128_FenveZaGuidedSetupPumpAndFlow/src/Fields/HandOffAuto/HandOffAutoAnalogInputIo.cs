/*
 * Names AnalogueRef1 as the hand-off-auto analog input I/O key.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.HandOffAuto
{
    public enum HandOffAutoAnalogInputIo
    {
        AnalogueRef1
    }
}
