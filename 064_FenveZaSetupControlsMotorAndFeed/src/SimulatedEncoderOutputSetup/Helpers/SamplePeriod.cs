/*
 * Sample period choices, implicitly numbered 0 to 3 in declared order.
 */
namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Helpers
{
    public enum SamplePeriod
    {
        SamplePeriod_0_25,
        SamplePeriod_1,
        SamplePeriod_4,
        SamplePeriod_16
    }
}
