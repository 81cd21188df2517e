/*
 * Single key for the PID feedback high trip threshold.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PumpPID
{
    public enum PumpPIDHighThresholdField
    {
        PID_FeedbackHighTripThreshold
    }
}
