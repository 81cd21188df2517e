namespace RENLEZA.Aoi.ViewModels.Encoder.PlcCm
{
	using System.ComponentModel;
	using Constants;
	using RENLEZA.Aoi.Services.ContextHelpService;

	/// <summary>
	/// AMC encoder port view, including linear feedback and homing freeze settings.
	/// </summary>
	public interface IEncoderViewModel : INotifyPropertyChanged
	{
		IContextHelpService ContextHelpService { get; }

		EncoderDrivePortOrder EncoderDrivePortOrder { get; }

		string FullName { get; }

		/// <summary>
		/// Show this encoder in the view of not
		/// </summary>
		bool IsVisible { get; }

		/// <summary>
		/// Parameter 3.38 Feedback mode
		/// </summary>
		Content.IParameterContentViewModel EncoderTypeContentViewModel { get; }

		/// <summary>
		/// Parameter 15.01 Amc Comms Interface Setup
		/// </summary>
		Content.IParameterContentViewModel AmcSetupContentViewModel { get; }

		/// <summary>
		/// Parameter 15.15 Thermistor / KTY Setup
		/// </summary>
		Content.IParameterContentViewModel ThermistorSetupContentViewModel { get; }

		/// <summary>
		/// Parameter 15.02
		/// </summary>
		Content.IParameterContentViewModel AdvancedSetupContentViewModel { get; }

		/// <summary>
		/// Parameter 3.34 Or 21.0
		/// </summary>
		Content.IParameterContentViewModel EncoderSetupContentViewModel { get; }

		/// <summary>
		/// Parameter 11.36 Motor Control Feedback Setup
		/// </summary>
		Content.IParameterContentViewModel LinearFeedbackContentViewModel { get; }

		/// <summary>
		/// Determines whether encoder parameter 11.36 is valid for the encoder type
		/// </summary>
		bool LinearFeedbackConfigurationApplicable { get; }

		IEncoderAutoConfigurationControlViewModel AutoConfigurationControlViewModel { get; }

		/// <summary>
		/// Show HomingFreezeConfigurationControlViewModel only when
		/// HomingFreezeConfigurationApplicable is true.
		/// </summary>
		RENLEZA.Aoi.ViewModels.PlcCm.IHomingFreezeConfigurationControlViewModel HomingFreezeConfigurationControlViewModel { get; }

		bool HomingFreezeConfigurationApplicable { get; }
	}
}
