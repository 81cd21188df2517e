/*
 * Holds the single assist sleep detect speed threshold setting name.
 */
namespace RENLEZA.Aoi.Fields.F600.StartStop
{
    public enum AssistSleepThresholdField
    {
        CmdqAssistSleepDetectSpeedThreshold
    }
}
