/*
 * Names the two F600 PID setpoint select input fields, In0 and In1.
 */
namespace RENLEZA.Aoi.Fields.PidSetup.F600
{
    public enum PidIoReferenceField
    {
        CmdqPidSetpointSelectIn0,
        CmdqPidSetpointSelectIn1
    }
}
