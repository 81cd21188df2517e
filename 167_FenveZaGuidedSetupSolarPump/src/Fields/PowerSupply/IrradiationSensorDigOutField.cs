/*
 * Single digital output key, ApplyAC_PowerOutput.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PowerSupply
{
    public enum IrradiationSensorDigOutField
    {
        ApplyAC_PowerOutput
    }
}
