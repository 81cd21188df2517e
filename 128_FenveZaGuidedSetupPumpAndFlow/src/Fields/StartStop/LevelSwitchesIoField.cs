/*
 * Names the high and low level switch input fields.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.StartStop
{
    public enum LevelSwitchesIoField
    {
        CmdqLevelSwitchHighInput,
        CmdqLevelSwitchLowInput
    }
}
