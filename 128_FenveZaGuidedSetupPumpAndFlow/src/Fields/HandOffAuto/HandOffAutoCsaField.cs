/*
 * Names the pump and fan words: two control words, two status words and one alarm word.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.HandOffAuto
{
    public enum HandOffAutoCsaField
    {
        CmdqPumpAndFanControlWord1,
        CmdqPumpAndFanControlWord2,
        CmdqPumpAndFanStatusWord1,
        CmdqPumpAndFanStatusWord2,
        CmdqPumpAndFanAlarmWord
    }
}
