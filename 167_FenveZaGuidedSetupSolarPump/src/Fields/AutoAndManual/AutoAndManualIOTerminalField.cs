/*
 * IO terminal keys for the manual and auto run inputs, numbered 0 and 1.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum AutoAndManualIOTerminalField
    {
        ManualRunInput,
        AutoRunInput
    }
}
