/*
 * No-flow switch stop delay is 0 and restart delay is 1.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.StartAndStop
{
    public enum NoFlowSetupField
    {
        NoFlowSwitchStopDelay,
        NoFlowSwitchRestartDelay
    }
}
