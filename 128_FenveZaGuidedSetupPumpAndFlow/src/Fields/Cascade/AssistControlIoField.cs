/*
 * Names the I/O fields for four assists, three per assist in the order run output, ready input,
 * running input. Assist n therefore starts at value 3(n-1), so Assist3RunOutput is 6.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.Cascade
{
    public enum AssistControlIoField
    {
        CmdqAssist1RunOutput,
        CmdqAssist1ReadyInput,
        CmdqAssist1RunningInput,
        CmdqAssist2RunOutput,
        CmdqAssist2ReadyInput,
        CmdqAssist2RunningInput,
        CmdqAssist3RunOutput,
        CmdqAssist3ReadyInput,
        CmdqAssist3RunningInput,
        CmdqAssist4RunOutput,
        CmdqAssist4ReadyInput,
        CmdqAssist4RunningInput
    }
}
