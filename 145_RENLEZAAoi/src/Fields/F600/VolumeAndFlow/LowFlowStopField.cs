/*
 * Names the low flow meter stop threshold and stop delay.
 */
namespace RENLEZA.Aoi.Fields.F600.VolumeAndFlow
{
    public enum LowFlowStopField
    {
        CmdqLowFlowMeterStopThreshold,
        CmdqLowFlowMeterStopDelay,
    }
}
