/*
 * Command input keys: three run or stop inputs, then RunDelay as 3.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum CommandInputField
    {
        ManualRunInput,
        NotStopInput,
        AutoRunInput,
        RunDelay
    }
}
