/*
 * Supplies the control page content: a heading, the reference configuration parameter content and
 * three multiple-choice questions. The start/stop question takes its options from the
 * coordinator's MotorSpeedControlConfigurationPairs. The hardware enable and run permit questions
 * both offer the content repository's yes/no pairs. Every property builds a new object on each
 * read, so nothing is held between reads.
 */
using FenveZa.GuidedSetup.FastStart.Coordinators;
using FenveZa.GuidedSetup.FastStart.Properties;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.FastStart.Services.ContentService
{
    /// <summary>
    /// Builds the control page content: the reference configuration from the coordinator, and the
    /// run control questions whose answers are the coordinator's choices (yes/no from the content
    /// repository).
    /// </summary>
    public class ControlSetupContentService : ContentServiceBase, IControlSetupContentService
    {
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        /// <summary>
        /// Source of the reference configuration models and of the start/stop options.
        /// </summary>
        private readonly IControlSetupCoordinator _coordinator;
        /// <summary>
        /// Read only for the yes/no pairs shared by both follow-up questions.
        /// </summary>
        private readonly IContentRepository _contentRepository;

        public ControlSetupContentService(IParameterContentModelFactory parameterContentModelFactory,
            IControlSetupCoordinator coordinator, IContentRepository contentRepository)
        {
            _parameterContentModelFactory = parameterContentModelFactory;
            _coordinator = coordinator;
            _contentRepository = contentRepository;
        }

        public IParameterContentModel TitleContent => _parameterContentModelFactory.Build(
            Resources.ControlSetupContentService_TitleContent_Title,
            Resources.ControlSetupContentService_TitleContent_Description,
            new ContextHelpModel { ContextHelpId = @"tab-Control" });

        /// <summary>
        /// Wraps the coordinator's cached ReferenceConfigurationModels with an empty title and
        /// description and no context help.
        /// </summary>
        public IParameterContentModel ReferenceConfigurationContent =>
            _parameterContentModelFactory.Build(_coordinator.ReferenceConfigurationModels, string.Empty, string.Empty, null);

        /// <summary>
        /// The start/stop question is the only one with a title, a description and a title-level
        /// help id. The two follow-up questions show just their question text.
        /// </summary>
        public IMultipleChoiceQuestionModel MotorSpeedControlQuestion => new MultipleChoiceQuestionModel
        {
            Title = Resources.ControlSetup_MotorSpeedQuestion_Title,
            Description = Resources.ControlSetup_MotorSpeedQuestion_Description,
            Question = Resources.ControlSetup_MotorSpeedQuestion_Question,
            Items = _coordinator.MotorSpeedControlConfigurationPairs,
            TitleContextHelp = new ContextHelpModel { ContextHelpId = @"control_RunControl" },
            QuestionContextHelp = new ContextHelpModel { ContextHelpId = @"control_RunControl_MotorSpeedControl" }
        };

        public IMultipleChoiceQuestionModel HardwareEnableQuestion => new MultipleChoiceQuestionModel
        {
            Title = string.Empty,
            Description = string.Empty,
            Question = Resources.ControlSetup_HardwareEnableQuestion_Question,
            Items = _contentRepository.YesNoQuestionsKeyValuePairs,
            QuestionContextHelp = new ContextHelpModel { ContextHelpId = @"control_RunControl_HardwareEnable" }
        };

        /// <summary>
        /// Same yes/no list and layout as the hardware enable question; only the question text and
        /// the help id differ.
        /// </summary>
        public IMultipleChoiceQuestionModel RunPermitQuestion => new MultipleChoiceQuestionModel
        {
            Title = string.Empty,
            Description = string.Empty,
            Question = Resources.ControlSetup_RunPermitQuestion_Question,
            Items = _contentRepository.YesNoQuestionsKeyValuePairs,
            QuestionContextHelp = new ContextHelpModel { ContextHelpId = @"control_RunControl_RunPermit" }
        };
    }
}
