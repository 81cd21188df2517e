/*
 * Names the PID feedback high sleep enable field as an enum key.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.PidThresholds
{
    public enum PidHighSleepEnableField
    {
        CmdqPidFeedbackHighSleepEnable
    }
}
