namespace RENLEZA.Aoi.Services.ContentService.S100
{
    using RENLEZA.Aoi.ContextHelp;
    using RENLEZA.Aoi.Coordinators.S100;
    using RENLEZA.Aoi.Factories;
    using RENLEZA.Aoi.Models;
    using RENLEZA.Aoi.Models.Content;
    using RENLEZA.Aoi.Properties;
    using RENLEZA.Aoi.Repositories;
    using RENLEZA.Aoi.Constants;

    /// <summary>
    /// Control setup content service.
    /// </summary>
    /// <seealso cref="ContentServiceBase" />
    /// <seealso cref="IControlSetupContentService" />
    public class ControlSetupContentService : ContentServiceBase, IControlSetupContentService
    {
        private readonly IContentRepository _contentRepository;
        private readonly IControlSetupCoordinator _coordinator;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="ControlSetupContentService"/> class.
        /// </summary>
        /// <param name="parameterContentModelFactory">The parameter content model factory.</param>
        /// <param name="coordinator">The coordinator.</param>
        /// <param name="contentRepository">The content repository.</param>
        public ControlSetupContentService(IParameterContentModelFactory parameterContentModelFactory, IControlSetupCoordinator coordinator, IContentRepository contentRepository)
        {
            // The coordinator supplies the item lists for these questions, and the repository
            // supplies the shared yes/no pairs.
            _parameterContentModelFactory = parameterContentModelFactory;
            _coordinator = coordinator;
            _contentRepository = contentRepository;
        }

        #region IControlSetupContentService Members

        /// <summary>
        /// Gets the title content.
        /// </summary>
        /// <value>
        /// The title content.
        /// </value>
        public IParameterContentModel TitleContent => _parameterContentModelFactory.Build(Resources.ControlSetupContentService_TitleContent_Title, Resources.ControlSetupContentService_TitleContent_Description, new ContextHelpModel { ContextHelpId = "tab-Control" });

        /// <summary>
        /// Gets the reference configuration content.
        /// </summary>
        /// <value>
        /// The reference configuration content.
        /// </value>
        public IParameterContentModel ReferenceConfigurationContent => _parameterContentModelFactory.Build(_coordinator.ReferenceConfigurationModels, string.Empty, string.Empty, null);

        /// <summary>
        /// Gets the motor speed control question.
        /// </summary>
        /// <value>
        /// The motor speed control question.
        /// </value>
        public IMultipleChoiceQuestionModel MotorSpeedControlQuestion => new MultipleChoiceQuestionModel
        {
            Title = "Run Control",
            Description = "How do you want to tell the drive to start turning the motor? Typically you would have some buttons or switches connected to digital inputs to tell the drive to start, stop, change direction.",
            Question = "What should tell the drive to start running?",
            Items = _coordinator.MotorSpeedControlConfigurationPairs,
            TitleContextHelp = new ContextHelpModel { ContextHelpId = "control_RunControl" },
            QuestionContextHelp = new ContextHelpModel { ContextHelpId = "control_RunControl_MotorSpeedControl" }
        };

        /// <summary>
        /// Gets the hardware enable question.
        /// </summary>
        /// <value>
        /// The hardware enable question.
        /// </value>
        public IMultipleChoiceQuestionModel HardwareEnableQuestion => new MultipleChoiceQuestionModel
        {
            Title = string.Empty,
            Description = string.Empty,
            Question = "Would you like a separate Hardware Enable?",
            Items = _contentRepository.YesNoQuestionsKeyValuePairs,
            QuestionContextHelp = new ContextHelpModel { ContextHelpId = "control_RunControl_HardwareEnable" }
        };

        /// <summary>
        /// Gets the run permit question.
        /// </summary>
        /// <value>
        /// The run permit question.
        /// </value>
        public IMultipleChoiceQuestionModel RunPermitQuestion => new MultipleChoiceQuestionModel
        {
            Title = string.Empty,
            Description = string.Empty,
            Question = "Would you like to use Run Permit to 'latch' the Run signal to the drive?",
            Items = _contentRepository.YesNoQuestionsKeyValuePairs,
            QuestionContextHelp = new ContextHelpModel { ContextHelpId = "control_RunControl_RunPermit" }
        };
        #endregion
    }
}
