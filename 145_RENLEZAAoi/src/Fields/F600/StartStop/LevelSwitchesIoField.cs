/*
 * Names the high and low level switch input settings.
 */
namespace RENLEZA.Aoi.Fields.F600.StartStop
{
    public enum LevelSwitchesIoField
    {
        CmdqLevelSwitchHighInput,
        CmdqLevelSwitchLowInput,
    }
}
