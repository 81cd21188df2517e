/*
 * Single key for the PID setpoint parameter.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PumpPID
{
    public enum PumpPIDSetpointField
    {
        PID_Setpoint
    }
}
