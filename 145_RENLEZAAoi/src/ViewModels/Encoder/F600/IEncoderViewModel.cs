namespace RENLEZA.Aoi.ViewModels.Encoder.F600
{
	using System.ComponentModel;
	using Constants;
	using RENLEZA.Aoi.Services.ContextHelpService;

	/// <summary>
	/// One encoder port view with its type and feedback location settings.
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

		Content.IParameterContentViewModel FeedbackLocationContentViewModel { get; }
	}
}
