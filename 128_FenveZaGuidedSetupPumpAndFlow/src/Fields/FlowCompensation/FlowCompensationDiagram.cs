/*
 * Names the flow compensation diagram points: speed and setpoint at no flow, speed and setpoint at
 * working flow, and the curve percentage.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.FlowCompensation
{
    public enum FlowCompensationDiagram
    {
        CmdqFlowCompensationNoFlowSpeed,
        CmdqFlowCompensationNoFlowSetpoint,
        CmdqFlowCompensationWorkingSpeed,
        CmdqFlowCompensationWorkingSetpoint,
        CmdqFlowCompensationCurvePercentage
    }
}
