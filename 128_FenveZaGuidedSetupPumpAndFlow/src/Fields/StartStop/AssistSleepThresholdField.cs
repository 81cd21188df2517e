/*
 * Names the assist sleep detect speed threshold field for start/stop setup.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.StartStop
{
    public enum AssistSleepThresholdField
    {
        CmdqAssistSleepDetectSpeedThreshold
    }
}
