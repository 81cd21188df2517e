/*
 * Single key for the cleaning interval time.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PumpCleaning
{
    public enum TimeIntervalCleaningField
    {
        CleaningIntervalTime
    }
}
