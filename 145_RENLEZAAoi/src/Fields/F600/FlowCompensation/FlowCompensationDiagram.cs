/*
 * Names the no-flow and working speed and setpoint settings plus the curve percentage for flow
 * compensation.
 */
namespace RENLEZA.Aoi.Fields.F600.FlowCompensation
{
    public enum FlowCompensationDiagram
    {
        CmdqFlowCompensationNoFlowSpeed,
        CmdqFlowCompensationNoFlowSetpoint,
        CmdqFlowCompensationWorkingSpeed,
        CmdqFlowCompensationWorkingSetpoint,
        CmdqFlowCompensationCurvePercentage,
    }
}
