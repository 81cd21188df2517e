/*
 * Simulation modes shown through Display names; real modes take 0 to 3, while NotSelected is 100
 * and marked as DefaultValue, yet default(EncoderSimulationModes) is still Hardware.
 */
namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Helpers
{
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;

    [DefaultValue(NotSelected)]
    public enum EncoderSimulationModes
    {
        [Display(Name = "Not Selected")]
        NotSelected = 100,

        [Display(Name = "Hardware")]
        Hardware = 0,

        [Display(Name = "Lines Per Rev")]
        LinesPerRevolution = 1,

        [Display(Name = "Ratio")]
        Ratio = 2,

        [Display(Name = "SSI")]
        SSI = 3
    }
}
