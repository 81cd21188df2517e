/*
 * Names the overcycle fields. Only the two setpoint increments carry a WizardControlType, and the
 * maximum uses the Uu variant.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.StartStop
{
    public enum OverCycleField
    {
        CmdqOvercycleMode,
        CmdqOvercycleStartsPerHourLimit,

        [WizardControlType(WizardControlType.LevelIncrement)]
        CmdqOvercycleSetpointIncrement,

        [WizardControlType(WizardControlType.LevelIncrementUu)]
        CmdqOvercycleSetpointIncrementMax
	}
}
