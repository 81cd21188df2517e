/*
 * Keys for the max reference clamp, RfcFbckMode and rated frequency, numbered 0 to 2.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields.MotorAndFeedback
{
    public enum MotorAndFeedbackField
    {
        MaxReferenceClamp,
        RfcFbckMode,
        RatedFrequency
    }
}
