/*
 * Seven stop-reason keys numbered 0 to 6. Unlike StartAndStopMonitoringBitsField, this list also
 * covers low irradiation, volume pumped and dry well.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.Status
{
    public enum StoppedIndicationField
    {
        StoppedDueToSleep,
        StoppedDueToLowIrradiation,
        StoppedDueToVolumePumped,
        StoppedDueToDryWell,
        StoppedDueToFlowSwitch,
        StoppedDueToTimerScheduleRun,
        StoppedDueToTankLevel
    }
}
