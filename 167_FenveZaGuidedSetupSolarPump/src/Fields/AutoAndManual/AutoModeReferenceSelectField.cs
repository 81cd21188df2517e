/*
 * Single key for the auto mode reference select parameter, with value 0.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum AutoModeReferenceSelectField
    {
        AutoModeReferenceSelect
    }
}
