/*
 * Single IO key for the manual cleaning input.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PumpCleaning
{
    public enum ManualCleaningIOField
    {
        CleanManualInput
    }
}
