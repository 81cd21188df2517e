/*
 * Names the control word watchdog time field for remote control.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Fields.HandOffAuto
{
    public enum HandOffAutoRemoteControlField
    {
        CmdqControlWordWatchdogTime
    }
}
