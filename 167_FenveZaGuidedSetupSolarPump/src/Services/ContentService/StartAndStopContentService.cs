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
    /// Builds the start and stop page's content from the coordinator's parameter models and the resource
    /// texts; every property builds a new model on each read.
    /// </summary>
    public sealed class StartAndStopContentService : ContentServiceBase, IStartAndStopContentService
    {
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;
        private readonly IStartAndStopCoordinator _coordinator;
        private readonly IContentRepository _contentRepository;
        private readonly string _helpContextPrefix = "tab-StartAndStop";

        public StartAndStopContentService(IStartAndStopCoordinator coordinator,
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

        public IParameterContentModel TitleContent => _parameterContentModelFactory.Build(Resources.StartAndStopMainTitle, Resources.StartAndStopMainDescription, Help());
        public IParameterContentModel WakeAndSleepContent => Build(_coordinator.WakeAndSleepContentModels, Resources.StartAndStopWakeAndSleepTitle, Resources.StartAndStopWakeAndSleepDescription);
        public IMultipleChoiceQuestionModel WakeAndSleepPreSleepBoostRequiredQuestion => Question(Resources.StartAndStopPreSleepBoostQuestion);
        public IParameterContentModel WakeAndSleepPreSleepContent => Build(_coordinator.WakeAndSleepPreSleepContentModels);
        public IParameterContentModel PipeFillModeContent => Build(_coordinator.PipeFillModeContentModels, Resources.StartAndStopPipeFillingTitle, Resources.StartAndStopPipeFillingDescription);
        public IParameterContentModel PipeFillContent => Build(_coordinator.PipeFillContentModels);
        public IIoParameterContentModel FlowSwitchIoContent => BuildIo(_coordinator.FlowSwitchIoContentModels);
        public IMultipleChoiceQuestionModel TankLevelHighSwitchRequiredQuestion => Question(Resources.StartAndStopTankLevelHighSwitchQuestion, Resources.StartAndStopTankLevelHighSwitchTitle, Resources.StartAndStopTankLevelHighSwitchDescription);
        public IParameterContentModel TankLevelHighSwitchContent => Build(_coordinator.TankLevelHighSwitchContentModels);
        public IIoParameterContentModel TankLevelHighSwitchIoContent => BuildIo(_coordinator.TankLevelHighSwitchIoContentModels);
        public IMultipleChoiceQuestionModel NoFlowSwitchRequiredQuestion => Question(Resources.StartAndStopNoFlowQuestion, Resources.StartAndStopNoFlowTitle, Resources.StartAndStopNoFlowDescription);
        public IParameterContentModel NoFlowSwitchContent => Build(_coordinator.NoFlowSwitchContentModels);
        public IMultipleChoiceQuestionModel TimerSchedulingInputRequiredQuestion => Question(Resources.StartAndStopTimerSchedulingInputQuestion, Resources.StartAndStopTimerSchedulingInputTitle, Resources.StartAndStopTimerSchedulingInputDescription);
        public IIoParameterContentModel TimerSchedulingInputIoContent => BuildIo(_coordinator.TimerSchedulingInputIoContentModels);
        public IParameterContentModel StartAndStopMonitoringContent => Build(_coordinator.StartAndStopMonitoringContentModels, null, Resources.MonitoringDescription);
        public IParameterContentModel StartAndStopMonitoringBitsContent => Build(_coordinator.StartAndStopMonitoringBitsContentModels, null, Resources.MonitoringDescription);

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
