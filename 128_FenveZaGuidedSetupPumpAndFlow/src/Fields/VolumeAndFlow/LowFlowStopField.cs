/*
 * Names the low flow stop threshold and delay fields.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.VolumeAndFlow
{
    public enum LowFlowStopField
    {
        CmdqLowFlowMeterStopThreshold,
        CmdqLowFlowMeterStopDelay
    }
}
