/*
 * Holds the apps menu read-write bit 49 field for the brake forcing view.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum MechanicalBrakeControlSetupViewForcingField
    {
        AppsMenu1ReadWriteBit49,
    }
}
