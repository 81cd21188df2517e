/*
 * Names the no-flow stop fields. All members except the detect threshold carry a WizardControlType
 * attribute, and both delays use Time.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.NoFlow
{
    public enum NoFlowStopSystemField
    {
        CmdqNoFlowDetectThreshold,
        
        [WizardControlType(WizardControlType.FlowBand)]
        CmdqNoFlowDetectBand,

        [WizardControlType(WizardControlType.Time)]
        CmdqNoFlowDetectDelay,

        [WizardControlType(WizardControlType.LevelReductionUu)]
        CmdqNoFlowSetpointReductionUu,

        [WizardControlType(WizardControlType.Time)]
        CmdqNoFlowSetpointSettlingDelay,

        /// <summary>
        /// This member shares its name with one in PidThresholdsLowSetupField, which is tagged
        /// LevelBand rather than LevelBandUu.
        /// </summary>
        [WizardControlType(WizardControlType.LevelBandUu)]
        CmdqPidAtSetpointBandUu
    }
}
