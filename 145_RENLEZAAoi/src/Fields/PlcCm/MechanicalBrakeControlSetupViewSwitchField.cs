/*
 * Holds the single brake control enable field, BcEnable.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum MechanicalBrakeControlSetupViewSwitchField
    {
        BcEnable
    }
}
