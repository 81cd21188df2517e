/*
 * Single cascade assist IO key, PresetReference2, with value 0.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Cascade
{
    public enum CascadeAssistIOField
    {
        PresetReference2
    }
}
