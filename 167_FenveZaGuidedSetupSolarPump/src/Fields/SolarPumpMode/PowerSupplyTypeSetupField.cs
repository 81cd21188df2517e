/*
 * Single key, SolarPumpingEnable, with value 0.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.SolarPumpMode
{
    public enum PowerSupplyTypeSetupField
    {
        SolarPumpingEnable
    }
}
