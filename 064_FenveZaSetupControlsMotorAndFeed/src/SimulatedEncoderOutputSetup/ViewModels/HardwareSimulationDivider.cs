/*
 * Hardware simulation dividers numbered 0 to 7 implicitly, where a member's value n shows as the
 * fraction 1 over 2 to the n; for example Div8 is 3, and 2 to the 3 is 8.
 */
namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.ViewModels
{
    using System.ComponentModel.DataAnnotations;

    public enum HardwareSimulationDivider
    {
        [Display(Name = "1")]
        NoDivider,

        [Display(Name = "1/2")]
        Div2,

        [Display(Name = "1/4")]
        Div4,

        [Display(Name = "1/8")]
        Div8,

        [Display(Name = "1/16")]
        Div16,

        [Display(Name = "1/32")]
        Div32,

        [Display(Name = "1/64")]
        Div64,

        [Display(Name = "1/128")]
        Div128
    }
}
