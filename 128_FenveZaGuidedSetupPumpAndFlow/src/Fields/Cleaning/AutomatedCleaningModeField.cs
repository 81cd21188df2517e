/*
 * Names the automated cleaning trigger enables. Only the interval and motor overload members are
 * marked as not applicable to single pump mode.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.Cleaning
{
    public enum AutomatedCleaningModeField
    {
        CmdqCleanOnStartEnable,

        [AppModeErrorCheck(isSinglePumpApplicable: false)]
        CmdqCleanOnIntervalEnable,

        CmdqCleanOnLoadCurrentEnable,

        [AppModeErrorCheck(isSinglePumpApplicable: false)]
        CmdqCleanOnMotorOverloadEnable
    }
}
