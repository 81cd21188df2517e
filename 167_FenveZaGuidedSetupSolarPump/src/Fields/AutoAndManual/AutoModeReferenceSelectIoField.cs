/*
 * Holds one key, PresetReference2, for the auto mode reference select IO.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum AutoModeReferenceSelectIoField
    {
        PresetReference2
    }
}
