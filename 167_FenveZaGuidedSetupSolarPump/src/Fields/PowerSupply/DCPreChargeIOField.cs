/*
 * Two PV precharge output keys: resistor bypass is 0 and drive is 1.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PowerSupply
{
    public enum DCPreChargeIOField
    {
        PV_PrechargeResistorBypassOutput,
        PV_PrechargeDriveOutput
    }
}
