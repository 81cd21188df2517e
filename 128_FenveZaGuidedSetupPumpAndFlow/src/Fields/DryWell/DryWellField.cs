/*
 * Names the dry well low load fields. Every member except the mode carries a WizardControlType
 * attribute, and both delays use Time.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.DryWell
{
    public enum DryWellField
    {
        CmdqDryWellLowLoadMode,

        [WizardControlType(WizardControlType.CurrentThreshold)]
        CmdqDryWellLowLoadDetectThreshold,
        
        [WizardControlType(WizardControlType.Time)]
        CmdqDryWellLowLoadDetectDelay,

        [WizardControlType(WizardControlType.Time)]
        CmdqDryWellLowLoadRestartDelay,

        [WizardControlType(WizardControlType.LevelBand)]
        CmdqMaxDriveRefBand
    }
}
