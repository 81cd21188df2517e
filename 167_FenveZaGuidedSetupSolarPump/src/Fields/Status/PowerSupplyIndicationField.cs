/*
 * Seven power supply status keys: three values (0 to 2), then the precharge and AC outputs and the
 * AC applied input (3 to 6).
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Status
{
    public enum PowerSupplyIndicationField
    {
        DC_BC_FrequencyLimit,
        PID_DC_VoltageReference,
        IrradiationSensorInput,
        PV_PrechargeResistorBypassOutput,
        PV_PrechargeDriveOutput,
        ApplyAC_PowerOutput,
        AC_SupplyAppliedInput
    }
}
