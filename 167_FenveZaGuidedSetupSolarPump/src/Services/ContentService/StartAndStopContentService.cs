/*
 * Turns the start and stop page's coordinator model sets into display models under the
 * tab-StartAndStop help topic. Parameter and IO sets go through the inherited Build and BuildIo,
 * which give the models the page's help prefix. Questions come from Question with the repository's
 * yes or no items, and headings go straight to the factory. Each property reads the coordinator
 * again when accessed.
 */
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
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
    public sealed class StartAndStopContentService : PageContentServiceBase, IStartAndStopContentService
    {
        /// <summary>
        /// Holds the model sets; it is never replaced after construction.
        /// </summary>
        private readonly IStartAndStopCoordinator _coordinator;

        public StartAndStopContentService(IStartAndStopCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory,
            IIoParameterContentModelFactory ioParameterContentModelFactory,
            IContentRepository contentRepository)
            : base("tab-StartAndStop", parameterContentModelFactory, ioParameterContentModelFactory, contentRepository)
        {
            _coordinator = coordinator;
        }

        public IParameterContentModel MonitoringTitleContent => ParameterContentModelFactory.Build(Resources.MonitoringTitle, null, Help());

        public IParameterContentModel TitleContent => ParameterContentModelFactory.Build(Resources.StartAndStopMainTitle, Resources.StartAndStopMainDescription, Help());
        public IParameterContentModel WakeAndSleepContent => Build(_coordinator.WakeAndSleepContentModels, Resources.StartAndStopWakeAndSleepTitle, Resources.StartAndStopWakeAndSleepDescription);
        /// <summary>
        /// Question text only, so its title and description are empty strings, as are the texts of
        /// WakeAndSleepPreSleepContent below.
        /// </summary>
        public IMultipleChoiceQuestionModel WakeAndSleepPreSleepBoostRequiredQuestion => Question(Resources.StartAndStopPreSleepBoostQuestion);
        public IParameterContentModel WakeAndSleepPreSleepContent => Build(_coordinator.WakeAndSleepPreSleepContentModels);
        /// <summary>
        /// Pipe filling is split in two: the mode section carries the title and description, and
        /// the fill parameters in PipeFillContent carry none.
        /// </summary>
        public IParameterContentModel PipeFillModeContent => Build(_coordinator.PipeFillModeContentModels, Resources.StartAndStopPipeFillingTitle, Resources.StartAndStopPipeFillingDescription);
        public IParameterContentModel PipeFillContent => Build(_coordinator.PipeFillContentModels);
        public IIoParameterContentModel FlowSwitchIoContent => BuildIo(_coordinator.FlowSwitchIoContentModels);
        /// <summary>
        /// For the tank level high switch, the no-flow switch and the timer input, the title and
        /// description sit on the question, and the parameter or IO sections declared with it are
        /// built without texts.
        /// </summary>
        public IMultipleChoiceQuestionModel TankLevelHighSwitchRequiredQuestion => Question(Resources.StartAndStopTankLevelHighSwitchQuestion, Resources.StartAndStopTankLevelHighSwitchTitle, Resources.StartAndStopTankLevelHighSwitchDescription);
        public IParameterContentModel TankLevelHighSwitchContent => Build(_coordinator.TankLevelHighSwitchContentModels);
        public IIoParameterContentModel TankLevelHighSwitchIoContent => BuildIo(_coordinator.TankLevelHighSwitchIoContentModels);
        public IMultipleChoiceQuestionModel NoFlowSwitchRequiredQuestion => Question(Resources.StartAndStopNoFlowQuestion, Resources.StartAndStopNoFlowTitle, Resources.StartAndStopNoFlowDescription);
        public IParameterContentModel NoFlowSwitchContent => Build(_coordinator.NoFlowSwitchContentModels);
        public IMultipleChoiceQuestionModel TimerSchedulingInputRequiredQuestion => Question(Resources.StartAndStopTimerSchedulingInputQuestion, Resources.StartAndStopTimerSchedulingInputTitle, Resources.StartAndStopTimerSchedulingInputDescription);
        public IIoParameterContentModel TimerSchedulingInputIoContent => BuildIo(_coordinator.TimerSchedulingInputIoContentModels);
        /// <summary>
        /// Both monitoring sections pass a null title, overriding Build's empty-string default, and
        /// share the monitoring description.
        /// </summary>
        public IParameterContentModel StartAndStopMonitoringContent => Build(_coordinator.StartAndStopMonitoringContentModels, null, Resources.MonitoringDescription);
        public IParameterContentModel StartAndStopMonitoringBitsContent => Build(_coordinator.StartAndStopMonitoringBitsContentModels, null, Resources.MonitoringDescription);
    }
}
