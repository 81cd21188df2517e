/*
 * Names the two setpoint select inputs, In0 and In1, for PID setup.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.PidSetup
{
    public enum PidIoReferenceField
    {
        CmdqPidSetpointSelectIn0,
        CmdqPidSetpointSelectIn1
    }
}
