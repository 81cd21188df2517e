/*
 * Names the PID feedback fields: minimum and maximum scaling, filter time constant and loss
 * action.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.PidSetup
{
    public enum PidFeedbackField
    {
        CmdqPidFeedbackMinScalingUu,
        CmdqPidFeedbackMaxScalingUu,
        CmdqPidFeedbackFilterTc,
        CmdqPidFeedbackLossAction
    }
}
