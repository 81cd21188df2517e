/*
 * Single IO key for the tank level high input.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.StartAndStop
{
    public enum TankLevelHighSwitchIoField
    {
        TankLevelHighInput
    }
}
