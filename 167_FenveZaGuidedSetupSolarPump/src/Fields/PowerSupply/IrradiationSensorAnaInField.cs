/*
 * Single analogue input key for the irradiation sensor input.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PowerSupply
{
    public enum IrradiationSensorAnaInField
    {
        IrradiationSensorInput
    }
}
