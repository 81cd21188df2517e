/*
 * Value keys for DC link voltage, frequency limit, DC voltage reference and irradiation sensor
 * input, numbered 0 to 3.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PowerSupply
{
    public enum PowerSupplyMonitoringField
    {
        DcLinkVoltage,
        DC_BC_FrequencyLimit,
        PID_DC_VoltageReference,
        IrradiationSensorInput
    }
}
