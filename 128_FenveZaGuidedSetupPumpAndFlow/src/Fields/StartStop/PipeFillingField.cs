/*
 * Names the pipe fill maximum time and preset reference 4 fields.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.StartStop
{
    public enum PipeFillingField
    {
        CmdqPipeFillMaxTime,
        PresetReference4
    }
}
