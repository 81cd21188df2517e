/*
 * Single key, PresetReference1, for the feedback loss speed.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.PumpPID
{
    public enum PumpPIDFeedbackLossSpeedField
    {
        PresetReference1
    }
}
