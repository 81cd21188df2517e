/*
 * Single key, PresetReference4, for the manual mode preset reference.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum ManualModePresetReferenceField
    {
        PresetReference4
    }
}
