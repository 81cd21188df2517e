/*
 * Holds the single sleep detect speed threshold setting name.
 */
namespace RENLEZA.Aoi.Fields.F600.StartStop
{
    public enum SleepDetectSpeedThresholdField
    {
        CmdqSleepDetectSpeedThreshold
    }
}
