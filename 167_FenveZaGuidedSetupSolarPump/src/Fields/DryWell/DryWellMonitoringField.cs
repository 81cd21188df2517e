/*
 * Dry well monitoring keys: final demand reference, final speed reference and average load.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.DryWell
{
    public enum DryWellMonitoringField
    {
        FinalDemandRef,
        FinalSpeedRef,
        AverageLoad
    }
}
