/*
 * Operating status, analogue input 1, and raw and filtered PID feedback, numbered 0 to 3.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.StartAndStop
{
    public enum StartAndStopMonitoringField
    {
        OperatingStatus,
        AnalogueInput1,
        PID_FeedbackInput,
        PID_FeedbackFiltered
    }
}
