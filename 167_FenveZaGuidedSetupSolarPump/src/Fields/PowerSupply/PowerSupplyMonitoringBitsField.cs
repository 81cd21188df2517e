/*
 * Five bit keys: the two precharge outputs, the AC power output and AC input, then
 * StoppedDueToLowIrradiation as 4.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PowerSupply
{
    public enum PowerSupplyMonitoringBitsField
    {
        PV_PrechargeResistorBypassOutput,
        PV_PrechargeDriveOutput,
        ApplyAC_PowerOutput,
        AC_SupplyAppliedInput,
        StoppedDueToLowIrradiation
    }
}
