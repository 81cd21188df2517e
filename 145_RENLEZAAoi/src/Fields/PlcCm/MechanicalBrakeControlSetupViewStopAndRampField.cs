/*
 * Names the stop mode and ramp mode select fields for brake setup.
 */
namespace RENLEZA.Aoi.Fields.PlcCm
{
    public enum MechanicalBrakeControlSetupViewStopAndRampField
    {
        StopMode,
        RampModeSelect,
    }
}
