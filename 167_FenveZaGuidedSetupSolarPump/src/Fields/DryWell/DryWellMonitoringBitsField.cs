/*
 * Two dry well bit keys: the low level input and the stopped-by-dry-well state.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.DryWell
{
    public enum DryWellMonitoringBitsField
    {
        DryWellLowLevelInput,
        StoppedDueToDryWell
    }
}
