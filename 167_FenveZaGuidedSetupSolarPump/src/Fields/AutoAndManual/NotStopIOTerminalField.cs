/*
 * Single IO terminal key for the not-stop input.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum NotStopIOTerminalField
    {
        NotStopInput
    }
}
