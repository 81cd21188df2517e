/*
 * The PID low threshold is 0 and its feedback low delay is 1.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PumpPID
{
    public enum PumpPIDLowThresholdField
    {
        PID_LowThreshold,
        PID_FeedbackLowDelay
    }
}
