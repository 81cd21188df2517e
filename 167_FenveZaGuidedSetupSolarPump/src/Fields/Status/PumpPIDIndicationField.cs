/*
 * PID setpoint, raw and filtered feedback, and error, numbered 0 to 3.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Status
{
    public enum PumpPIDIndicationField
    {
        PID_Setpoint,
        PID_FeedbackInput,
        PID_FeedbackFiltered,
        PID_Error
    }
}
