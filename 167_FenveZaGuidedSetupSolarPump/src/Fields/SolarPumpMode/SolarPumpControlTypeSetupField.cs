/*
 * Single key for the pump leader and assist mode parameter.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.SolarPumpMode
{
    public enum SolarPumpControlTypeSetupField
    {
        PumpLeaderAssistMode
    }
}
