/*
 * Single key for the run delay parameter, with value 0.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.AutoAndManual
{
    public enum RunDelayField
    {
        RunDelay
    }
}
