/*
 * Encoder simulation output formats, numbered 0 to 4, with Display names giving the short UI
 * labels; the two SSI formats differ only in gray-code or binary position.
 */
using System.ComponentModel.DataAnnotations;

namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.ViewModels
{
    public enum EncoderSimulationFormat
    {
        [Display(Name = "AB")]
        ABQuadratureSignals = 0,
        [Display(Name = "FD")]
        FrequencyDirectionSignals = 1,
        [Display(Name = "FR")]
        ForwardReverseSignals = 2,
        [Display(Name = "SSI Gray Code Position")]
        SSIGrayCodeFormat = 3,
        [Display(Name = "SSI Binary Position")]
        SSIBinaryFormat = 4
    }
}
