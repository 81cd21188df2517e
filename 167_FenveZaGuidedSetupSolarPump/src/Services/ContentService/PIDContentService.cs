using System.Collections.Generic;
using System.Linq;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.GuidedSetup.SolarPump.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Properties;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    /// <summary>
    /// Builds the PID page's content from the coordinator's parameter models and the resource
    /// texts; every property builds a new model on each read.
    /// </summary>
    public sealed class PIDContentService : ContentServiceBase, IPIDContentService
    {
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;
        private readonly IPIDCoordinator _coordinator;
        private readonly IContentRepository _contentRepository;
        private readonly string _helpContextPrefix = "tab-PID";

        public PIDContentService(IPIDCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory,
            IIoParameterContentModelFactory ioParameterContentModelFactory,
            IContentRepository contentRepository)
        {
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;
            _contentRepository = contentRepository;
        }

        public IParameterContentModel MonitoringTitleContent => _parameterContentModelFactory.Build(Resources.MonitoringTitle, null, Help());
        public IParameterContentModel MonitoringNotRequiredContent => _parameterContentModelFactory.Build(null, Resources.MonitoringNotRequiredMessage, Help());

        public IParameterContentModel TitleContent => _parameterContentModelFactory.Build(Resources.PumpPIDMainTitle, Resources.PumpPIDMainDescription, Help());
        public IIoParameterContentModel PumpPIDAnalogFeedbackContent => BuildIo(_coordinator.PumpPIDAnalogFeedbackContentModels);
        public IParameterContentModel PumpPIDFeedbackSetupContent => Build(_coordinator.PumpPIDFeedbackSetupModels, Resources.PumpPIDFeedbackSetupTitle, Resources.PumpPIDFeedbackSetupDescription);
        public IParameterContentModel PumpPIDFeedbackLossSpeedContent => Build(_coordinator.PumpPIDFeedbackLossSpeedModels);
        public IParameterContentModel PumpPIDSetpointContent => Build(_coordinator.PumpPIDSetpointContentModels, Resources.PumpPIDSetpointTitle, Resources.PumpPIDSetpointDescription);
        public IParameterContentModel PumpPIDGainsContent => Build(_coordinator.PumpPIDGainsContentModels, Resources.PumpPIDGainsTitle, Resources.PumpPIDGainsDescription);
        public IParameterContentModel PumpPIDErrorResponseContent => Build(_coordinator.PumpPIDErrorResponseContentModels, Resources.PumpPIDErrorResponseTitle, Resources.PumpPIDErrorResponseDescription);
        public IParameterContentModel PumpPIDHighThresholdContent => Build(_coordinator.PumpPIDHighThresholdContentModels);
        public IMultipleChoiceQuestionModel PumpPIDHighThresholdRequiredQuestion => Question(Resources.PumpPIDHighThresholdQuestion, Resources.PumpPIDThresholdHighTitle, Resources.PumpPIDThresholdHighDescription);
        public IParameterContentModel PumpPIDLowThresholdContent => Build(_coordinator.PumpPIDLowThresholdContentModels);
        public IMultipleChoiceQuestionModel PumpPIDLowThresholdRequiredQuestion => Question(Resources.PumpPIDLowThresholdQuestion, Resources.PumpPIDThresholdLowTitle, Resources.PumpPIDThresholdLowDescription);
        public IParameterContentModel PumpPIDMonitoringContent => Build(_coordinator.PumpPIDMonitoringContentModels, null, Resources.MonitoringDescription);

        private IParameterContentModel Build(IEnumerable<IParameterModel> models, string title = "", string description = "")
        {
            var parameterModels = models.ToList();
            ContextHelpHelper.SetContextHelpPrefix(parameterModels, _helpContextPrefix);
            return _parameterContentModelFactory.Build(parameterModels, title, description, Help());
        }

        private IIoParameterContentModel BuildIo(IEnumerable<IIoParameterModel> models, string title = "", string description = "")
        {
            var ioModels = models.ToList();
            ContextHelpHelper.SetContextHelpPrefix(ioModels, _helpContextPrefix);
            return _ioParameterContentModelFactory.Build(ioModels, title, description, Help());
        }

        private IMultipleChoiceQuestionModel Question(string question, string title = "", string description = "") => new MultipleChoiceQuestionModel
        {
            Title = title,
            Description = description,
            Question = question,
            Items = _contentRepository.YesNoQuestionsKeyValuePairs,
            TitleContextHelp = Help(),
            QuestionContextHelp = Help()
        };

        private ContextHelpModel Help() => new ContextHelpModel { ContextHelpId = _helpContextPrefix };
    }
}
