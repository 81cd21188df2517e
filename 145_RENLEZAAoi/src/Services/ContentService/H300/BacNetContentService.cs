namespace RENLEZA.Aoi.Services.ContentService.H300
{
	using RENLEZA.Aoi.Coordinators.H300;
	using RENLEZA.Aoi.Factories;
	using RENLEZA.Aoi.Models.Content;
	using RENLEZA.Aoi.Properties;
	using RENLEZA.Aoi.Repositories;

	/// <summary>
	/// Class BacNetContentService
	/// </summary>
	public class BacNetContentService : ContentServiceBase,
		IBacNetContentService
	{
		#region Fields

		private readonly IBacNetSetupCoordinator _coordinator;
		private readonly IParameterContentModelFactory _parameterContentModelFactory;
		private readonly IContentRepository _contentRepository;

		#endregion

		#region Setup

		/// <summary>
		/// Initializes a new instance of the <see cref="BacNetContentService" /> class.
		/// </summary>
		/// <param name="coordinator">The coordinator.</param>
		/// <param name="parameterContentModelFactory">The parameter content model factory.</param>
		/// <param name="contentRepository">The content repository.</param>
		public BacNetContentService(IBacNetSetupCoordinator coordinator,
			IParameterContentModelFactory parameterContentModelFactory,
			IContentRepository contentRepository)
		{
			// Unlike the coordinator-based services, no PropertyChanged handler is attached, so
			// content reflects coordinator state only when each property is read.
			_coordinator = coordinator;
			_parameterContentModelFactory = parameterContentModelFactory;
			_contentRepository = contentRepository;
		}

		#endregion

		#region Data Items

		/// <summary>
		/// Gets the setup not applicable content.
		/// </summary>
		public IParameterContentModel SetupNotApplicableContent
		{
			get
			{
				return _parameterContentModelFactory.Build(
					Resources.BACnetSetup_Title,
					Resources.BACnetSetup_NotApplicable_Description,
					new ContextHelp.ContextHelpModel { ContextHelpId = "tab-Bacnet" });
			}
		}

		/// <summary>
		/// Gets the bac net communications protocol content.
		/// </summary>
		public IParameterContentModel BacNetCommunicationsProtocolContent
		{
			get
			{
				// Read from the coordinator on every get; this service raises no change
				// notifications for it.
				var parameterModels = _coordinator.BacNetCommunicationsProtocolModels;
				return _parameterContentModelFactory.Build(parameterModels,
					Resources.BACnetSetup_CommsProtocol_Title,
					Resources.BACnetSetup_CommsProtocol_Description,
					new ContextHelp.ContextHelpModel { ContextHelpId = "bacnet-ProtocolSetup" });
			}

		}

		/// <summary>
		/// Gets the user bac net parameters question.
		/// </summary>
		public IMultipleChoiceQuestionModel UserBacNetParametersQuestion
		{
			get
			{
				// Title and question share the help id "bacnet-UserParameters", so both help links
				// open the same entry.
				return new MultipleChoiceQuestionModel
				{
					Title = Resources.BACnetSetup_UserBacNetParameters_Title,
					Description = Resources.BACnetSetup_UserBacNetParameters_Description,
					Question = Resources.BACnetSetup_UserBacNetParameters_Question,
					Items = _contentRepository.YesNoQuestionsKeyValuePairs,
					TitleContextHelp = new ContextHelp.ContextHelpModel { ContextHelpId = "bacnet-UserParameters" },
					QuestionContextHelp = new ContextHelp.ContextHelpModel { ContextHelpId = "bacnet-UserParameters" }
				};
			}
		}

		/// <summary>
		/// Gets the bac net user parameters content.
		/// </summary>
		public IParameterContentModel BacNetUserParametersContent
		{
			get
			{
				// Built with empty title and description and no help model, so it renders as a
				// continuation of the question above it.
				var parameterModels = _coordinator.BacNetUserParameterModels;
				return _parameterContentModelFactory.Build(parameterModels,
					string.Empty,
					string.Empty);
			}
		}
		#endregion
	}
}
