namespace RENLEZA.Aoi.Services.ContentService.H300
{
	using RENLEZA.Aoi.Coordinators.H300;
	using RENLEZA.Aoi.Factories;
	using RENLEZA.Aoi.Models.Content;
	using RENLEZA.Aoi.Properties;
	using RENLEZA.Aoi.Repositories;
	using RENLEZA.Aoi.Models.Io;

	/// <summary>
	/// Class FireModeContentService
	/// </summary>
	public class FireModeContentService : ContentServiceBase,
		IFireModeContentService
	{
		#region Fields

		private readonly IParameterContentModelFactory _parameterContentModelFactory;
		private readonly IContentRepository _contentRepository;
		private readonly IFireModeCoordinator _coordinator;
		private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;

		#endregion

		#region Setup

		/// <summary>
		/// Initializes a new instance of the <see cref="FireModeContentService" /> class.
		/// </summary>
		/// <param name="parameterContentModelFactory">The parameter content model factory.</param>
		/// <param name="contentRepository">The content repository.</param>
		/// <param name="coordinator">The coordinator.</param>
		/// <param name="ioParameterContentModelFactory">The io parameter content model factory.</param>
		public FireModeContentService(IParameterContentModelFactory parameterContentModelFactory,
			IContentRepository contentRepository,
			IFireModeCoordinator coordinator,
			IIoParameterContentModelFactory ioParameterContentModelFactory)
		{
			// No subscription to the coordinator is made, so these properties are refreshed only
			// when the view reads them again.
			_parameterContentModelFactory = parameterContentModelFactory;
			_contentRepository = contentRepository;
			_coordinator = coordinator;
			_ioParameterContentModelFactory = ioParameterContentModelFactory;
		}

		#endregion

		#region Data Items

		/// <summary>
		/// Gets the fire mode title content.
		/// </summary>
		public IParameterContentModel TitleContent
		{
			get
			{
				return _parameterContentModelFactory.Build(
					Resources.FireMode_Title,
					Resources.FireMode_Description,
					new ContextHelp.ContextHelpModel {ContextHelpId = "tab-FireMode"});
			}
		}

		/// <summary>
		/// Gets the fire mode question.
		/// </summary>
		public IMultipleChoiceQuestionModel FireModeQuestion
		{
			get
			{
				// No title or description is set, yet both title help and question help use
				// "tab-FireMode", the same id as the page title.
				return new MultipleChoiceQuestionModel
				{
					Question = Resources.FireMode_H300_Question,
					Items = _contentRepository.YesNoQuestionsKeyValuePairs,
					TitleContextHelp = new ContextHelp.ContextHelpModel { ContextHelpId = "tab-FireMode" },
					QuestionContextHelp = new ContextHelp.ContextHelpModel {ContextHelpId = "tab-FireMode"}
				};
			}
		}

		/// <summary>
		/// Gets the fire mode content.
		/// </summary>
		public IParameterContentModel FireModeContent
		{
			get
			{
				var parameterModels = _coordinator.FireModeModels;
				return _parameterContentModelFactory.Build(parameterModels,
					string.Empty,
					string.Empty);
			}
		}

		/// <summary>
		/// Gets the fire mode io content.
		/// </summary>
		/// <value>
		/// The fire mode io content.
		/// </value>
		public IIoParameterContentModel FireModeIoContent
		{
			get
			{
				var ioParameterModels = _coordinator.FireModeIoModels;
				// Null is passed explicitly as the help model, so this io block carries no group
				// help.
				return _ioParameterContentModelFactory.Build(ioParameterModels,
					string.Empty,
					string.Empty,
					null);
			}
		}

		#endregion
	}
}
