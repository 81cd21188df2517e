/*
 * Names the low feedback fields. The delay and the band carry WizardControlType, the threshold
 * carries DecimalPlaces(2), and the mode carries neither.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.PidThresholds
{
    public enum PidThresholdsLowSetupField
    {
        CmdqPidFeedbackLowMode,

        [WizardControlType(WizardControlType.Time)]
        CmdqPidFeedbackLowDelay,

        [DecimalPlaces(2)]
        CmdqPidFeedbackLowThresholdUu,
        
        [WizardControlType(WizardControlType.LevelBand)]
        CmdqPidAtSetpointBandUu
    }
}
