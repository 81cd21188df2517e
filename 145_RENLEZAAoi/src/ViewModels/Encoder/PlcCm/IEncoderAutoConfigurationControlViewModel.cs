/*
 * Backs an encoder auto-configuration control with a button command, a visibility flag and three
 * parameter content groups. It also exposes the rotary turns bits and comms bits parameters, with
 * separate members for whether they are editable and for the highlight colour.
 */
namespace RENLEZA.Aoi.ViewModels.Encoder.PlcCm
{
	using System.Windows.Input;
	using System.Windows.Media;
	using Models;

	public interface IEncoderAutoConfigurationControlViewModel
	{
		ICommand ButtonCommand { get; }

		bool AutoConfigurationVisible { get; }

		Content.IParameterContentViewModel AutoConfigurationParametersViewModel { get; }

		Content.IParameterContentViewModel EncoderParametersViewModel { get; }

		Content.IParameterContentViewModel RemainingEncoderParametersViewModel { get; }

		IParameterModel RotaryTurnsBitsParameter { get; }

		IParameterModel CommsBitsParameter { get; }

		bool EncoderBitsParametersEnabled { get; }

		Brush RotaryTurnsBitsColor { get; }

		string EncoderAutoConfigurationDescription { get; }
	}
}
