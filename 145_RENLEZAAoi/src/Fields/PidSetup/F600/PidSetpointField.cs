/*
 * Lists the four F600 PID setpoint fields, numbered 0 to 3.
 */
namespace RENLEZA.Aoi.Fields.PidSetup.F600
{
    public enum PidSetpointField
    {
        CmdqPidSetpoint0Uu,
        CmdqPidSetpoint1Uu,
        CmdqPidSetpoint2Uu,
        CmdqPidSetpoint3Uu
    }
}
