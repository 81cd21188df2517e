/*
 * Lists the zero-speed, at-speed lower and upper, and over-speed threshold fields for the
 * frequency setup view.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum FrequencySetupViewSpeedDetectionField
    {
        ZeroSpeedThreshold,
        AtSpeedLowerLimit,
        AtSpeedUpperLimit,
        OverSpeedThreshold,
    }
}
