/*
 * Lists the RPM setup view speed detection thresholds, the same four members as the frequency
 * setup view.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    internal enum RpmSetupViewSpeedDetectionField
    {
        ZeroSpeedThreshold,
        AtSpeedLowerLimit,
        AtSpeedUpperLimit,
        OverSpeedThreshold,
    }
}
