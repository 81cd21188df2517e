/*
 * Turns the PID page's coordinator model sets into display models under the tab-PID help topic.
 * Each property reads a model set from the coordinator when accessed and passes it through the
 * inherited Build or BuildIo. Those give the models the page's help prefix and add titles from the
 * resources. Headings go straight to the factory with only the help topic, and questions pair a
 * resource question text with the repository's yes or no items.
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
    /// Builds the PID page's content from the coordinator's parameter models and the resource
    /// texts; every property builds a new model on each read.
    /// </summary>
    public sealed class PIDContentService : PageContentServiceBase, IPIDContentService
    {
        /// <summary>
        /// Supplies every parameter and IO model set; it is never replaced after construction.
        /// </summary>
        private readonly IPIDCoordinator _coordinator;

        public PIDContentService(IPIDCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory,
            IIoParameterContentModelFactory ioParameterContentModelFactory,
            IContentRepository contentRepository)
            : base("tab-PID", parameterContentModelFactory, ioParameterContentModelFactory, contentRepository)
        {
            _coordinator = coordinator;
        }

        public IParameterContentModel MonitoringTitleContent => ParameterContentModelFactory.Build(Resources.MonitoringTitle, null, Help());
        /// <summary>
        /// A null title, with only the not-required message as the description.
        /// </summary>
        public IParameterContentModel MonitoringNotRequiredContent => ParameterContentModelFactory.Build(null, Resources.MonitoringNotRequiredMessage, Help());

        public IParameterContentModel TitleContent => ParameterContentModelFactory.Build(Resources.PumpPIDMainTitle, Resources.PumpPIDMainDescription, Help());
        /// <summary>
        /// Built without a title or description, so BuildIo supplies empty strings and only the
        /// analog feedback IO rows show.
        /// </summary>
        public IIoParameterContentModel PumpPIDAnalogFeedbackContent => BuildIo(_coordinator.PumpPIDAnalogFeedbackContentModels);
        public IParameterContentModel PumpPIDFeedbackSetupContent => Build(_coordinator.PumpPIDFeedbackSetupModels, Resources.PumpPIDFeedbackSetupTitle, Resources.PumpPIDFeedbackSetupDescription);
        public IParameterContentModel PumpPIDFeedbackLossSpeedContent => Build(_coordinator.PumpPIDFeedbackLossSpeedModels);
        public IParameterContentModel PumpPIDSetpointContent => Build(_coordinator.PumpPIDSetpointContentModels, Resources.PumpPIDSetpointTitle, Resources.PumpPIDSetpointDescription);
        public IParameterContentModel PumpPIDGainsContent => Build(_coordinator.PumpPIDGainsContentModels, Resources.PumpPIDGainsTitle, Resources.PumpPIDGainsDescription);
        public IParameterContentModel PumpPIDErrorResponseContent => Build(_coordinator.PumpPIDErrorResponseContentModels, Resources.PumpPIDErrorResponseTitle, Resources.PumpPIDErrorResponseDescription);
        public IParameterContentModel PumpPIDHighThresholdContent => Build(_coordinator.PumpPIDHighThresholdContentModels);
        /// <summary>
        /// Each threshold's texts sit on its question, while its parameter section is built with
        /// none.
        /// </summary>
        public IMultipleChoiceQuestionModel PumpPIDHighThresholdRequiredQuestion => Question(Resources.PumpPIDHighThresholdQuestion, Resources.PumpPIDThresholdHighTitle, Resources.PumpPIDThresholdHighDescription);
        public IParameterContentModel PumpPIDLowThresholdContent => Build(_coordinator.PumpPIDLowThresholdContentModels);
        public IMultipleChoiceQuestionModel PumpPIDLowThresholdRequiredQuestion => Question(Resources.PumpPIDLowThresholdQuestion, Resources.PumpPIDThresholdLowTitle, Resources.PumpPIDThresholdLowDescription);
        /// <summary>
        /// A null title overrides Build's empty-string default, so only the shared monitoring
        /// description shows.
        /// </summary>
        public IParameterContentModel PumpPIDMonitoringContent => Build(_coordinator.PumpPIDMonitoringContentModels, null, Resources.MonitoringDescription);
    }
}
