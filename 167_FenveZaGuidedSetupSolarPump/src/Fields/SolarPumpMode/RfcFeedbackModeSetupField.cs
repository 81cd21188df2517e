/*
 * Single key, RfcFbckMode, with value 0.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.SolarPumpMode
{
    public enum RfcFeedbackModeSetupField
    {
        RfcFbckMode
    }
}
