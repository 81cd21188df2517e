/*
 * Two apply-setup keys with no explicit values, so AutoTune is 0 and OupEnable is 1.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.ApplySetupFields
{
    public enum ApplySetupField
    {
        AutoTune,
        OupEnable
    }
}
