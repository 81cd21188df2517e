/*
 * Cleaning status, final demand and speed references, and average load, numbered 0 to 3.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PumpCleaning
{
    public enum PumpCleaningMonitoringField
    {
        CleaningStatus,
        FinalDemandRef,
        FinalSpeedRef,
        AverageLoad
    }
}
