/*
 * Bit keys for the manual clean input (0) and the cleaning running output (1).
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PumpCleaning
{
    public enum PumpCleaningMonitoringBitsField
    {
        CleanManualInput,
        CleaningRunningOutput
    }
}
