/*
 * Names the PID feedback analog input I/O field as an enum key.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.PidSetup
{
    public enum PidFeedbackAnalogInputIo
    {
        CmdqPidFeedback
    }
}
