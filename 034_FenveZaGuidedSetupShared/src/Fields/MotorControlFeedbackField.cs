/*
 * Field key enum with a single motor control feedback entry.
 */
namespace FenveZa.GuidedSetup.Shared.Fields
{
    public enum MotorControlFeedbackField
    {
        MotorControlFbck
    }
}
