/*
 * Single IO key for the dry well low level input.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.DryWell
{
    public enum DryWellSwitchIoField
    {
        DryWellLowLevelInput
    }
}
