/*
 * Single analogue IO key for the PID feedback input.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PumpPID
{
    public enum PumpPIDFeedbackSetupAnalogIO
    {
        PID_FeedbackInput
    }
}
