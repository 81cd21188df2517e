/*
 * Motor control choices: NoSelection is -1 and InductionOpenLoop is 0. The unnumbered members
 * follow on from there, so InductionWithFeedback is 4.
 */
namespace FenveZa.GuidedSetup.SolarPump.Enums
{
    public enum MotorControlType
    {
        NoSelection = -1,
        InductionOpenLoop = 0,
        PermanentMagnetSensorless,
        PermanentMagnetWithFeedback,
        InductionSensorless,
        InductionWithFeedback
    }
}
