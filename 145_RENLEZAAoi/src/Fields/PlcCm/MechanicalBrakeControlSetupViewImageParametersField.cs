/*
 * Lists the brake control image parameters: upper and lower current thresholds, release and apply
 * frequency and speed, and the brake, post-release and apply delays.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum MechanicalBrakeControlSetupViewImageParametersField
    {
        BcUpperCurrentThreshold,
        BcLowerCurrentThreshold,
        BcBrakeReleaseFrequency,
        BcBrakeReleaseSpeed,
        BcBrakeApplyFrequency,
        BcBrakeApplySpeed,
        BcBrakeDelay,
        BcPostBrakeReleaseDelay,
        BcBrakeApplyDelay,
    }
}
