/*
 * Simulation output modes numbered 0 to 2, with NotSelected set apart at 100 as the DefaultValue.
 */
namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Helpers
{
    using System.ComponentModel;

    [DefaultValue(NotSelected)]
    public enum EncoderSimulationOutputModes
    {
        NotSelected = 100,

        AB_Gray = 0,

        FD_Binary = 1,

        FR_Binary = 2
    }
}
