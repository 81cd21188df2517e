/*
 * Holds the single brake control release field, BcRelease.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    public enum MechanicalBrakeControlSetupField
    {
        BcRelease,
    }
}
