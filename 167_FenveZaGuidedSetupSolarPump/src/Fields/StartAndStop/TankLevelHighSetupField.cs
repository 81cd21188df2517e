/*
 * Single key for the tank level high restart delay.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.StartAndStop
{
    public enum TankLevelHighSetupField
    {
        TankLevelHighRestartDelay
    }
}
