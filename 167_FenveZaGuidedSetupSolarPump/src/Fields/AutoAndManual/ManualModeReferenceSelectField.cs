/*
 * Single key for the manual mode reference select parameter.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum ManualModeReferenceSelectField
    {
        ManualModeReferenceSelect
    }
}
