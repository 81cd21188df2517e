/*
 * Names the brake I/O fields, apps menu read-write bit 50 and the external brake released
 * indicator.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    public enum MechanicalBrakeControlSetupIoField
    {
        AppsMenu1ReadWriteBit50,
        BcExternalBrakeReleasedIndicator
    }
}
