/*
 * Names the cascade sequencing fields. The member names are the same as in MultiLeader
 * SequencingField, but the two are separate types.
 */
using FenveZa.GuidedSetup.PumpAndFlow.Fields.MultiLeader;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.Cascade
{
    public enum AssistControlSequencingField
    {
        CmdqAddAssistDelay,
        CmdqAddAssistBand,
        CmdqRemoveAssistDelay,
        CmdqAlternationTime
    }
}
