/*
 * Six PID monitoring keys in declaration order, from AnalogueInput1 (0) to PID_Error (5).
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PumpPID
{
    public enum PumpPIDMonitoringField
    {
        AnalogueInput1,
        PresetReference3,
        PID_Setpoint,
        PID_FeedbackInput,
        PID_FeedbackFiltered,
        PID_Error
    }
}
