/*
 * Names the level switch mode and hold delay fields.
 */
using FenveZa.GuidedSetup.Shared.Attributes;

namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.StartStop
{
    public enum LevelSwitchesField
    {
        CmdqLevelSwitchMode,
        CmdqLevelSwitchHoldDelay
    }
}
