/*
 * The sleep speed threshold, then the low irradiation stop and restart timers, numbered 0 to 2.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PowerSupply
{
    public enum LowIrradiationDetectionField
    {
        SleepDetectSpeedThreshold,
        LowIrradiationStopTimer,
        LowIrradiationRestartTimer
    }
}
