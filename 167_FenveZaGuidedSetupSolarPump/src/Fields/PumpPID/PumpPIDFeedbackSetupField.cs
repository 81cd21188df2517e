/*
 * Feedback setup keys: AnalogueInput1Mode is 0, then min and max scaling and filter TC, with loss
 * action as 4.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PumpPID
{
    public enum PumpPIDFeedbackSetupField
    {
        AnalogueInput1Mode,
        PID_FeedbackMinScaling,
        PID_FeedbackMaxScaling,
        PID_FeedbackFilterTC,
        PID_FeedbackLossAction
    }
}
