/*
 * Irradiation sensor keys in pairs: PV supply threshold and delay (0 and 1), then AC power
 * threshold and supply delay (2 and 3).
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PowerSupply
{
    public enum IrradiationSensorControlField
    {
        IrradiationSensorPV_SupplyThreshold,
        IrradiationSensorPV_SupplyDelay,
        IrradiationSensorAC_PowerThreshold,
        IrradiationSensorAC_SupplyDelay
    }
}
