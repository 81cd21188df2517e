/*
 * Names the run output, ready input and running input for each of four assists, three members per
 * assist and twelve in all, grouped assist by assist.
 */
namespace RENLEZA.Aoi.Fields.F600.Cascade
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
