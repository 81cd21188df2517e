/*
 * PostRampReference replaces the two final references here, leaving three keys.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PumpCleaning
{
    public enum PumpCleaningMonitoringFieldOL_GT8
    {
        CleaningStatus,
        PostRampReference,
        AverageLoad
    }
}
