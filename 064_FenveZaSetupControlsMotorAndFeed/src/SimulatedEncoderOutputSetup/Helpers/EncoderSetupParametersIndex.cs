/*
 * Indexes for the simulated encoder output setup parameters, numbered 0 to 12 implicitly in
 * declared order, so inserting or reordering members shifts every later value.
 */
namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Helpers
{
    public enum EncoderSetupParametersIndex
    {
        SimulationMode,
        SimulationSource,
        SimulationOutputMode,
        HW_HardwareDivider,
        HW_MarkerLock,
        LpR_IncrementalModeSelect,
        LpR_OutputLinesPerRev,
        Ratio_Numerator,
        Ratio_Denominator,
        Ratio_RolloverLimit,
        SSI_TurnBits,
        SSI_CommsBits,
        SamplePeriod
    }
}
