/*
 * Builds the H300 hand-off-auto page content: a title, an auto reference question whose choices
 * come from the coordinator, and parameter sections for analog input, fixed reference and
 * acceleration setup. One section swaps its text according to the currently selected auto
 * reference. The constructor's subscription re-announces that section when the coordinator reports
 * a new selection. The acceleration description is composed from the cached maximum reference
 * clamp parameter each time it is read.
 */
namespace RENLEZA.Aoi.Services.ContentService.HandOffAuto.H300
{
	using System.ComponentModel;
	using RENLEZA.Aoi.Coordinators.HandOffAuto.H300;
	using RENLEZA.Aoi.Enums.H300;
	using RENLEZA.Aoi.Factories;
	using RENLEZA.Aoi.Fields.MotorSetupTab.H300;
	using RENLEZA.Aoi.Models.Content;
	using RENLEZA.Aoi.Properties;
	using RENLEZA.Aoi.Repositories;

	/// <summary>
	/// Class HandOffAutoSetupContentService
	/// </summary>
	public sealed class HandOffAutoSetupContentService : ContentServiceBase,
		IHandOffAutoSetupContentService
	{
		#region Fields

		private readonly IParameterContentModelFactory _parameterContentModelFactory;
		/// <summary>
		/// Used here only to read the maximum reference clamp for the acceleration description.
		/// </summary>
		private readonly ICachedParameterRepository _cachedParameterRepository;
		private readonly IHandOffAutoSetupCoordinator _coordinator;
    	#endregion

		#region Setup

		/// <summary>
		/// Initializes a new instance of the <see cref="HandOffAutoSetupContentService"/> class.
		/// </summary>
		/// <param name="coordinator">The coordinator.</param>
		/// <param name="parameterContentModelFactory">The parameter content model factory.</param>
		/// <param name="cachedParameterRepository"></param>
		public HandOffAutoSetupContentService(IHandOffAutoSetupCoordinator coordinator,
			IParameterContentModelFactory parameterContentModelFactory,
			ICachedParameterRepository cachedParameterRepository)
		{
			_parameterContentModelFactory = parameterContentModelFactory;
			_cachedParameterRepository = cachedParameterRepository;
			_coordinator = coordinator;

			_coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
		}

		#endregion

		#region Data Items

		/// <summary>
		/// Gets the load configuration title content.
		/// </summary>
		public IParameterContentModel TitleContent
		{
			get
			{
				return _parameterContentModelFactory.Build(
					Resources.HandOffAutoSetup_TitleContent_Title,
					Resources.HandOffAutoSetup_H300_TitleContent_Description,
					new ContextHelp.ContextHelpModel {ContextHelpId = "tab-HandOffAuto"});
			}
		}

		#endregion

		#region Auto Reference

		/// <summary>
		/// Gets the auto reference selection question.
		/// </summary>
		public IMultipleChoiceQuestionModel AutoReferenceSelectionQuestion
		{
			get
			{
				// The choices come from the coordinator rather than the yes/no pairs, so the set
				// of auto reference options is decided there.
				return new MultipleChoiceQuestionModel
				{
					Title = Resources.HandOffAutoSetup_H300_AutoReference_Title,
					Description = Resources.HandOffAutoSetup_H300_AutoReference_Description,
					Question = Resources.HandsOffAutoSetup_H300_AutoReference_Question,
					Items = _coordinator.AutoReferenceSelectionKeyValuePairs,
					TitleContextHelp = new ContextHelp.ContextHelpModel { ContextHelpId = "handOffAuto_AutoReferenceSelection" },
					QuestionContextHelp = new ContextHelp.ContextHelpModel {ContextHelpId = "handOffAuto_AutoModeReference"}
				};
			}
		}

		/// <summary>
		/// Gets the analog input setup content.
		/// </summary>
		public IParameterContentModel AnalogInputSetupContent
		{
			get
			{
				var parameterModels = _coordinator.AnalogInputSetupModels;
				return _parameterContentModelFactory.Build(parameterModels,
					"Analog Input Setup",
					"",
					new ContextHelp.ContextHelpModel { ContextHelpId = "handOffAuto_AnalogInputSetup" });
			}
		}

		/// <summary>
		/// Gets the fixed ref setup content.
		/// </summary>
		public IParameterContentModel FixedReferenceSetupContent
		{
			get
			{
				var parameterModels = _coordinator.FixedReferenceSetupModels;
				return _parameterContentModelFactory.Build(parameterModels,
					"Fixed reference setup",
					"",
					new ContextHelp.ContextHelpModel { ContextHelpId = "handOffAuto_FixedReferenceSetup" });
			}
		}

		/// <summary>
		/// Gets the closed loop pid setup not applicable content.
		/// </summary>
		public IParameterContentModel ClosedLoopBACnetSetupContent
		{
			get
			{
				// Starts empty, so any reference type other than closed-loop PID or BACnet yields
				// a blank description. For example, with BACnet selected the text points to the
				// BACnet tab, and with any other type the block has no text at all.
				string text = "";
				switch (_coordinator.SelectedAutoReference)
				{
					case AutoModeReferenceType.ClosedLoopPID:
						text = "See the PID tab for the closed-loop PID configuration.";
						break;
					case AutoModeReferenceType.BACnet:
						text = "See the BACnet tab for the BACnet Building Automation and Control protocol configuration.";
						break;
				}

				// Built with a title and description only, with no parameters and no help model.
				return _parameterContentModelFactory.Build("", text);
			}
		}

		/// <summary>
		/// Gets the acceleration and deceleration setup content.
		/// </summary>
		/// <value>
		/// The acceleration and deceleration setup content.
		/// </value>
		public IParameterContentModel AccelerationAndDecelerationSetupContent
		{
			get
			{
				var parameterModels = _coordinator.AccelerationAndDecelerationSetupModels;
				// Looked up on every read, so the text tracks the cached clamp value. No event
				// forwards a clamp change, so a view only sees a new clamp when it reads this
				// property again.
				var maxReferenceClampParameter =
					_cachedParameterRepository.Parameter(ReferenceClampFields.MaxReferenceClamp);
				// For example, a clamp Value of 50 with UnitSymbol Hz produces a description
				// ending in "maximum reference of 50 Hz."
				return _parameterContentModelFactory.Build(parameterModels,
					"Acceleration and Deceleration",
					string.Format(
						"Select the acceleration and deceleration rate used in the application. The rates are defined as the number of seconds to reach the maximum reference of {0} {1}.",
						maxReferenceClampParameter.Value,
						maxReferenceClampParameter.UnitSymbol),
					new ContextHelp.ContextHelpModel {ContextHelpId = "handOffAuto_AccelerationAndDeceleration"});
			}
		}

		#endregion

		#region Events

		private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the selected auto reference is forwarded, because ClosedLoopBACnetSetupContent
			// is the one section whose text depends on it.
			if (Equals(e.PropertyName, "SelectedAutoReference"))
			{
				RaisePropertyChanged("ClosedLoopBACnetSetupContent");
			}
		}

		#endregion
	}
}
