/*
 * Single IO key for the time schedule run input.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.StartAndStop
{
    public enum TimerSchedulingIoField
    {
        TimeScheduleRunInput
    }
}
