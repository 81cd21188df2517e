/*
 * Single key for the irradiation sensor mode parameter.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PowerSupply
{
    public enum IrradiationSensorControlModeField
    {
        IrradiationSensorMode
    }
}
