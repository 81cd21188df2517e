/*
 * Builds the display content for the F600 hand-off-auto setup page. It pulls parameter and IO
 * model lists from a coordinator, tags them with a shared context-help prefix and wraps them in
 * content models through two factories. The yes/no questions take their answer items from the
 * content repository. The section getters read the coordinator's current models on every access,
 * so each read yields a fresh content model. The constructor subscribes to the coordinator's
 * property changes, and a handler turns three of those changes into change notices for the
 * matching content properties.
 */
namespace RENLEZA.Aoi.Services.ContentService.HandOffAuto.F600
{
	using RENLEZA.Aoi.Coordinators.HandOffAuto.F600;
	using RENLEZA.Aoi.Factories;
	using RENLEZA.Aoi.Models.Content;
	using RENLEZA.Aoi.Properties;
	using RENLEZA.Aoi.Repositories;
	using System.ComponentModel;
	using System.Linq;

	/// <summary>
	/// Class HandOffAutoSetupContentService
	/// </summary>
	public sealed class HandOffAutoSetupContentService : ContentServiceBase,
		IHandOffAutoSetupContentService
	{
		#region Fields

		private readonly IParameterContentModelFactory _parameterContentModelFactory;
		private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;
		private readonly IContentRepository _contentRepository;
		private readonly IHandOffAutoSetupCoordinator _coordinator;

		/// <summary>
		/// Shared help prefix applied to every context-help model and every parameter list built
		/// here, so changing it moves all help lookups on this page at once. The title content also
		/// uses this same string as its own help id.
		/// </summary>
		private readonly string _helpContextPrefix = "tab-HandOffAuto";

		#endregion

		#region Setup

		/// <summary>
		/// Initializes a new instance of the <see cref="HandOffAutoSetupContentService"/> class.
		/// </summary>
		/// <param name="coordinator">The coordinator.</param>
		/// <param name="parameterContentModelFactory">The parameter content model factory.</param>
		/// <param name="ioParameterContentModelFactory">The io parameter content model factory.</param>
		/// <param name="contentRepository">The content repository.</param>
		public HandOffAutoSetupContentService(IHandOffAutoSetupCoordinator coordinator,
			IParameterContentModelFactory parameterContentModelFactory, IIoParameterContentModelFactory ioParameterContentModelFactory,
			IContentRepository contentRepository)
		{
			_parameterContentModelFactory = parameterContentModelFactory;
			_ioParameterContentModelFactory = ioParameterContentModelFactory;
			_contentRepository = contentRepository;
			_coordinator = coordinator;

			// The subscription comes after all fields are assigned, so no coordinator notice can
			// reach the handler before the factories and coordinator are set. Without it, the
			// three forwarded content properties would not announce changes when the coordinator
			// replaces their models.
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
				// Title block only: no parameter list is passed, just the page title, the F600
				// description and the tab-level help id.
				return _parameterContentModelFactory.Build(
					Resources.HandOffAutoSetup_TitleContent_Title,
					Resources.HandOffAutoSetup_F600_TitleContent_Description,
					new ContextHelp.ContextHelpModel { ContextHelpId = "tab-HandOffAuto", ContextHelpPrefix = _helpContextPrefix });
			}
		}

		/// <summary>
		/// Gets the control input switching selection content.
		/// </summary>
		public IParameterContentModel SwitchingSelection
		{
			get
			{
				// ToList materializes the coordinator's sequence once, so the prefix helper and
				// the factory receive the same list instance rather than enumerating the
				// coordinator's source twice. The same pattern repeats in every list-based getter
				// below.
				var parameterModels = _coordinator.SwitchingSelectionModels.ToList();
				ContextHelp.ContextHelpHelper.SetContextHelpPrefix(parameterModels, _helpContextPrefix);
				return _parameterContentModelFactory.Build(parameterModels,
					Resources.HandOffAutoSetup_SwitchingSelection_Title,
					Resources.HandOffAutoSetup_SwitchingSelection_Description,
					new ContextHelp.ContextHelpModel { ContextHelpId = "handOffAuto_ControlInputSwitchingSelection", ContextHelpPrefix = _helpContextPrefix });
			}
		}

		/// <summary>
		/// Gets the hand and auto terminal io content.
		/// </summary>
		public IIoParameterContentModel HandAndAutoTerminalIo
		{
			get
			{
				// IO models go through the IO factory instead of the parameter factory. As in the
				// parameter sections, the help prefix is applied to the list before it is built.
				var ioParameterModels = _coordinator.HandAndAutoTerminalIoModels.ToList();
                ContextHelp.ContextHelpHelper.SetContextHelpPrefix(ioParameterModels, _helpContextPrefix);

				return _ioParameterContentModelFactory.Build(ioParameterModels,
					Resources.HandOffAutoSetup_TerminalConfiguration_Title,
					Resources.HandOffAutoSetup_TerminalConfiguration_Description,
					new ContextHelp.ContextHelpModel { ContextHelpId = "handOffAuto_TerminalConfiguration", ContextHelpPrefix = _helpContextPrefix });
			}
		}

        /// <summary>
        /// Gets the watchdog required question.
        /// </summary>
        public IMultipleChoiceQuestionModel WatchdogRequiredQuestion
        {
            get
            {
                // Both help models carry the shared prefix but point at different help ids, so the
                // section heading and the watchdog question open different help topics.
                return new MultipleChoiceQuestionModel
                {
                    Title = Resources.HandOffAutoSetup_RemoteControl_Title,
                    Description = Resources.HandOffAutoSetup_RemoteControl_Description,
                    Question = Resources.HandOffAutoSetup_Watchdog_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    TitleContextHelp = new ContextHelp.ContextHelpModel { ContextHelpId = "handOffAuto_RemoteControlInterfaces", ContextHelpPrefix = _helpContextPrefix },
                    QuestionContextHelp = new ContextHelp.ContextHelpModel { ContextHelpId = "handOffAuto_ControlWordWatchDogRequiredQuestion", ContextHelpPrefix = _helpContextPrefix }
                };
            }
        }

		/// <summary>
		/// Gets the hand mode timeout question.
		/// </summary>
		public IMultipleChoiceQuestionModel HandModeTimeoutQuestion
		{
			get
			{
				// Title and description are set to empty, so this question shows without its own
				// heading, and only the question carries a help model.
				return new MultipleChoiceQuestionModel
				{
					Title = string.Empty,
					Description = string.Empty,
					Question = Resources.HandOffAutoSetup_HandModeQuestion_Question,
					Items = _contentRepository.YesNoQuestionsKeyValuePairs,
					QuestionContextHelp = new ContextHelp.ContextHelpModel { ContextHelpId = "handOffAuto_TimeoutQuestion", ContextHelpPrefix = _helpContextPrefix }
				};
			}
		}

        /// <summary>
        /// Gets the power up in auto question.
        /// </summary>
        public IMultipleChoiceQuestionModel PowerUpInAutoQuestion
        {
            get
            {
                // Unlike the other questions, Title, Description and TitleContextHelp are left
                // unset, so only the question text, its yes/no items and its help are filled.
                return new MultipleChoiceQuestionModel
                {
                    Question = Resources.HandOffAutoSetup_PowerUpInAutoQuestion_Question,
                    Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                    QuestionContextHelp = new ContextHelp.ContextHelpModel { ContextHelpId = "handOffAuto_PowerUpInAutoQuestion", ContextHelpPrefix = _helpContextPrefix }
                };
            }
        }

        /// <summary>
        /// Gets the remote control content.
        /// </summary>
        public IParameterContentModel RemoteControlContent
        {
            get
            {
                var parameterModels = _coordinator.RemoteControlModels.ToList();
                ContextHelp.ContextHelpHelper.SetContextHelpPrefix(parameterModels, _helpContextPrefix);
                // Section-level help is omitted here, but the parameters in the list still receive
                // the shared prefix applied above.
                return _parameterContentModelFactory.Build(parameterModels, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Gets the CSA content.
        /// </summary>
        public IParameterContentModel CsaContent
        {
            get
            {
                var parameterModels = _coordinator.ControlStatusAlarmModels.ToList();
                ContextHelp.ContextHelpHelper.SetContextHelpPrefix(parameterModels, _helpContextPrefix);
                // The title is empty while the description and help model are set, so this block
                // shows as an untitled description above the control status alarm parameters.
                return _parameterContentModelFactory.Build(parameterModels, string.Empty,
                    Resources.HandOffAutoSetup_CsaParameters_Description,
                    new ContextHelp.ContextHelpModel { ContextHelpId = "handOffAuto_CsaParameters", ContextHelpPrefix = _helpContextPrefix });
            }
        }

        /// <summary>
        /// Gets the hand references content.
        /// </summary>
        public IParameterContentModel HandReferencesContent
        {
            get
            {
                var parameterModels = _coordinator.HandReferencesModels.ToList();
                ContextHelp.ContextHelpHelper.SetContextHelpPrefix(parameterModels, _helpContextPrefix);
                return _parameterContentModelFactory.Build(parameterModels, Resources.HandOffAutoSetup_HandReferences_Title,
                    Resources.HandOffAutoSetup_HandReferences_Description,
                    new ContextHelp.ContextHelpModel { ContextHelpId = "handOffAuto_HandReferences", ContextHelpPrefix = _helpContextPrefix });
            }
        }

        /// <summary>
        /// Gets the hand mode digital content.
        /// </summary>
        public IParameterContentModel HandModeDigitalContent
        {
            get
            {
                var parameterModels = _coordinator.HandModeDigitalModels.ToList();
                ContextHelp.ContextHelpHelper.SetContextHelpPrefix(parameterModels, _helpContextPrefix);
                return _parameterContentModelFactory.Build(parameterModels, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Gets the hand mode analog input io content.
        /// </summary>
        public IIoParameterContentModel HandModeAnalogInputIo
        {
            get
            {
                var ioParameterModels = _coordinator.HandModeAnalogInputIoModels.ToList();
                ContextHelp.ContextHelpHelper.SetContextHelpPrefix(ioParameterModels, _helpContextPrefix);
                // Uses the IO factory's three-argument Build with no help model, unlike
                // HandAndAutoTerminalIo, which passes one.
                return _ioParameterContentModelFactory.Build(ioParameterModels, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Gets the hand mode analog input mode content.
        /// </summary>
        public IParameterContentModel HandModeAnalogInputIoModeContent
        {
            get
            {
                var parameterModels = _coordinator.HandModeAnalogInputModeModels.ToList();
                ContextHelp.ContextHelpHelper.SetContextHelpPrefix(parameterModels, _helpContextPrefix);
                return _parameterContentModelFactory.Build(parameterModels, string.Empty, string.Empty);
            }
        }

		/// <summary>
		/// Gets the hand mode timeout content.
		/// </summary>
		public IParameterContentModel HandModeTimeoutContent
		{
			get
			{
				var parameterModels = _coordinator.HandModeTimeoutModels.ToList();
                ContextHelp.ContextHelpHelper.SetContextHelpPrefix(parameterModels, _helpContextPrefix);
                return _parameterContentModelFactory.Build(parameterModels, string.Empty, string.Empty);
			}
		}

        #endregion

        #region Events

        /// <summary>
        /// Maps coordinator model-list property names onto this service's content property names.
        /// Only three lists are forwarded. Other sections, such as SwitchingSelection or
        /// RemoteControlContent, show new coordinator models only when they are read again.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Names are compared as plain strings, so renaming either the coordinator property or
            // the content property without updating this check stops the refresh without any
            // error.
            if (Equals(e.PropertyName, "HandAndAutoTerminalIoModels"))
            {
                RaisePropertyChanged("HandAndAutoTerminalIo");
            }
            if (Equals(e.PropertyName, "HandReferencesModels"))
            {
                RaisePropertyChanged("HandReferencesContent");
            }
            // The names differ here: HandModeAnalogInputModeModels maps to
            // HandModeAnalogInputIoModeContent, which matches the property declared above rather
            // than the model name.
            if (Equals(e.PropertyName, "HandModeAnalogInputModeModels"))
            {
                RaisePropertyChanged("HandModeAnalogInputIoModeContent");
            }
        }

	    #endregion
	}
}
