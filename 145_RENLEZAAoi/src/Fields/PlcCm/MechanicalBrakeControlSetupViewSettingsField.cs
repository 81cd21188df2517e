/*
 * Names the brake initial direction and apply-through-zero threshold fields.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum MechanicalBrakeControlSetupViewSettingsField
    {
        BcInitialDirection,
        BcBrakeApplyThroughZeroThreshold,
    }
}
