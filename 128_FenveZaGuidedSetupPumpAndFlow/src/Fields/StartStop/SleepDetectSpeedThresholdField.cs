/*
 * Names the sleep speed threshold field, tagged with the SpeedThreshold wizard control type.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.StartStop
{
    public enum SleepDetectSpeedThresholdField
    {
        [WizardControlType(WizardControlType.SpeedThreshold)]
        CmdqSleepDetectSpeedThreshold
    }
}
