/*
 * Names the clean-per-hour settings. Only the limit mode is marked as not applicable to single
 * pump mode.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.Cleaning
{
    public enum CleanMonitoringField
    {
        CmdqCleanPerHourLimit,

        [AppModeErrorCheck(isSinglePumpApplicable: false)]
        CmdqCleanPerHourLimitMode
    }
}
