/*
 * One key, PresetReference1, for the auto mode preset reference.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum AutoModePresetReferenceField
    {
        PresetReference1
    }
}
