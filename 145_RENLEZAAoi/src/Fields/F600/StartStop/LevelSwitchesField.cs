/*
 * Names the level switch mode and level switch hold delay settings.
 */
namespace RENLEZA.Aoi.Fields.F600.StartStop
{
    public enum LevelSwitchesField
    {
        CmdqLevelSwitchMode,
        CmdqLevelSwitchHoldDelay,
    }
}
