/*
 * Lists the F600 PID feedback min and max scaling, filter time constant and loss action fields.
 */
namespace RENLEZA.Aoi.Fields.PidSetup.F600
{
    public enum PidFeedbackField
    {
        CmdqPidFeedbackMinScalingUu,
        CmdqPidFeedbackMaxScalingUu,
        CmdqPidFeedbackFilterTc,
        CmdqPidFeedbackLossAction
    }
}
