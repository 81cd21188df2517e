/*
 * Names the multi-leader sequencing fields, matching AssistControlSequencingField member for
 * member.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.MultiLeader
{
    public enum SequencingField
    {
        CmdqAddAssistDelay,
        CmdqAddAssistBand,
        CmdqRemoveAssistDelay,
        CmdqAlternationTime
    }
}
