/*
 * Eight DC PV supply keys numbered 0 to 7 in order, with MPPT_MinDC_Voltage first and DC_BC_Ki2
 * last.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PowerSupply
{
    public enum DCPVPowerSupplyField
    {
        MPPT_MinDC_Voltage,
        MPPT_MaxDC_Voltage,
        MPPV,
        MPPT_Mode,
        DC_BC_Kp2ErrorThreshold,
        DC_BC_Ki1,
        DC_BC_Kp2,
        DC_BC_Ki2
    }
}
