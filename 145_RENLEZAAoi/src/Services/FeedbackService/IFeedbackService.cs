namespace RENLEZA.Aoi.Services.FeedbackService
{
	using System.ComponentModel;
	using Models;

	/// <summary>
	/// Feedback contract adding parameter models on top of the core flags; the
	/// INotifyPropertyChanged base is already inherited through IFeedbackCoreService.
	/// </summary>
	public interface IFeedbackService : IFeedbackCoreService, INotifyPropertyChanged
	{
		/// <summary>
		/// 11790, Sensorless mode filter
		/// </summary>
		IParameterModel SensorlessModeFilterModel { get; }

		/// <summary>
		/// Valid for DynamicOpenLoopSetup, DynamicClosedLoopSetup, EconomySetup, SynchronousSetup
		/// </summary>
		bool SensorlessSettingsConfigurationApplicable { get; }

		/// <summary>
		/// 3.38
		/// </summary>
		IParameterModel FeedbackModeModel { get; }

		/// <summary>
		/// 3.25
		/// </summary>
		IParameterModel MotorControlFeedbackModel { get; }
	}
}
