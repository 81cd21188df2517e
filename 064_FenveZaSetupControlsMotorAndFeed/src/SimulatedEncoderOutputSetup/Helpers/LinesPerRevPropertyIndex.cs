/*
 * Lines-per-rev property indexes, implicitly numbered 0 to 2 in order.
 */
namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Helpers
{
    public enum LinesPerRevPropertyIndex
    {
        IncrementalModeSelect,
        OutputLinesPerRev,
        SamplePeriod
    }
}
