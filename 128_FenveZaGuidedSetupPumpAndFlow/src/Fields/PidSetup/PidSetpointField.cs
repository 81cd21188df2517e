/*
 * Names four PID setpoints, values 0 to 3, each marked for two decimal places.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.PidSetup
{
    public enum PidSetpointField
    {
        [DecimalPlaces(2)]
        CmdqPidSetpoint0Uu,
        [DecimalPlaces(2)]
        CmdqPidSetpoint1Uu,
        [DecimalPlaces(2)]
        CmdqPidSetpoint2Uu,
        [DecimalPlaces(2)]
        CmdqPidSetpoint3Uu
    }
}
