/*
 * Holds a single member naming the autotune setting for apply setup.
 */
namespace RENLEZA.Aoi.Fields.ApplySetupTab
{
    public enum AutotuneType
    {
        AutoTune,
    }
}
