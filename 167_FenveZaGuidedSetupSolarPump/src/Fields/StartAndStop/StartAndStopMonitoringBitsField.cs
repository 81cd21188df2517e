/*
 * Eight bit keys: two inputs and two outputs, then four stop reasons from StoppedDueToSleep (4) to
 * StoppedDueToTankLevel (7).
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.StartAndStop
{
    public enum StartAndStopMonitoringBitsField
    {
        FlowSwitchInput,
        TankLevelHighInput,
        PipeFillDoneOutput,
        SleepRequiredOutput,
        StoppedDueToSleep,
        StoppedDueToFlowSwitch,
        StoppedDueToTimerScheduleRun,
        StoppedDueToTankLevel
    }
}
