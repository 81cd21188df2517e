/*
 * Tool parameter that exposes a ParameterSelectionWrapper for choosing the parameter it points to.
 */
namespace FenveZa.Setup.Controls.MotorAndFeedback.SimulatedEncoderOutputSetup.Parameters.Contracts
{
    using FenveZa.Setup.Controls.Parameters;

    public interface IPointerParameter : IToolParameter
    {
        ParameterSelectionWrapper SelectionWrapper { get; }
    }
}
