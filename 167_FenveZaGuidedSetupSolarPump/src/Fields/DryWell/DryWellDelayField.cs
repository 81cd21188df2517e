/*
 * Keys for the dry well detect and restart delays, numbered 0 and 1.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.DryWell
{
    public enum DryWellDelayField
    {
        DryWellDetectDelay,
        DryWellRestartDelay
    }
}
