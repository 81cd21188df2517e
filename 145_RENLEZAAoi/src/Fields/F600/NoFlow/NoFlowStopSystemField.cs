/*
 * Names the no-flow detect threshold, band and delay, the setpoint reduction and settling delay,
 * and the PID at-setpoint band.
 */
namespace RENLEZA.Aoi.Fields.F600.NoFlow
{
    public enum NoFlowStopSystemField
    {
        CmdqNoFlowDetectThreshold,
        CmdqNoFlowDetectBand,
        CmdqNoFlowDetectDelay,
        CmdqNoFlowSetpointReductionUu,
        CmdqNoFlowSetpointSettlingDelay,
        CmdqPidAtSetpointBandUu,
    }
}
