/*
 * Holds the single control mode setting name for pumping mode.
 */
namespace RENLEZA.Aoi.Fields.F600.PumpingMode
{
    public enum PumpingModeSetupField
    {
        CmdqControlMode
    }
}
