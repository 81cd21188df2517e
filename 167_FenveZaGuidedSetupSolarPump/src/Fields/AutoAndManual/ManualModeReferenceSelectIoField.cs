/*
 * Single key, PresetReference5, for the manual mode reference select IO.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum ManualModeReferenceSelectIoField
    {
        PresetReference5
    }
}
