/*
 * Single key, MotorControlFbck, with value 0.
 */
namespace FenveZa.GuidedSetup.SolarPump.Fields
{
    public enum MotorControlFeedbackField
    {
        MotorControlFbck
    }
}
