/*
 * Turns the auto and manual page's coordinator model sets into display models. Each property reads
 * one set from the coordinator and passes it through the inherited Build or BuildIo, together with
 * resource texts, so the models get the page's help prefix and help topic. The title and the
 * monitoring heading skip that step: they go straight to the factory with only the help topic.
 * Every access reads the coordinator again, so the content always reflects the models it holds at
 * that moment.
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
    /// Builds the auto and manual page's content from the coordinator's parameter models and the resource
    /// texts; every property builds a new model on each read.
    /// </summary>
    public sealed class AutoAndManualContentService : PageContentServiceBase, IAutoAndManualContentService
    {
        /// <summary>
        /// Source of every parameter and IO model set this page shows; it is set once in the
        /// constructor and never replaced.
        /// </summary>
        private readonly IAutoAndManualCoordinator _coordinator;

        /// <summary>
        /// The tab-AutoAndManual string passed to the base is both the help topic of every model
        /// built here and the prefix given to the parameter models.
        /// </summary>
        public AutoAndManualContentService(IAutoAndManualCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory,
            IIoParameterContentModelFactory ioParameterContentModelFactory,
            IContentRepository contentRepository)
            : base("tab-AutoAndManual", parameterContentModelFactory, ioParameterContentModelFactory, contentRepository)
        {
            _coordinator = coordinator;
        }

        /// <summary>
        /// A heading only: no parameter models, and the null description is passed on as it is.
        /// </summary>
        public IParameterContentModel MonitoringTitleContent => ParameterContentModelFactory.Build(Resources.MonitoringTitle, null, Help());

        public IParameterContentModel TitleContent => ParameterContentModelFactory.Build(Resources.AutoAndManualMainTitle, Resources.AutoAndManualMainDescription, Help());
        public IParameterContentModel ControlInputModeContent => Build(_coordinator.ControlInputModeModels, Resources.ControlInputModeTitle, Resources.ControlInputModeIntro);
        public IParameterContentModel KeypadConfigurationContent => Build(_coordinator.KeypadConfigurationModels, Resources.KeypadConfigurationTitle, Resources.KeypadConfigurationDescription);
        public IIoParameterContentModel AutoAndManualTerminalIoContent => BuildIo(_coordinator.AutoAndManualTerminalIoModels, Resources.AutoAndManualTerminalConfigurationTitle, Resources.AutoAndManualTerminalConfigurationDescription);
        /// <summary>
        /// With no title or description given, Build and BuildIo fall back to empty strings, so
        /// these sections show only their parameters.
        /// </summary>
        public IIoParameterContentModel NotStopTerminalIoContent => BuildIo(_coordinator.NotStopTerminalIoModels);
        public IParameterContentModel ControlWordWatchdogTimeoutContent => Build(_coordinator.ControlWordWatchdogModels);
        /// <summary>
        /// The yes or no choices come from the content repository; this title and description go on
        /// the question, not on the timeout section above.
        /// </summary>
        public IMultipleChoiceQuestionModel ControlWordWatchdogRequiredQuestion => Question(Resources.ControlWordWatchdogQuestion, Resources.ControlWordWatchdogTitle, Resources.ControlWordWatchdogDescription);
        public IParameterContentModel RunDelayContent => Build(_coordinator.RunDelayModels);
        public IMultipleChoiceQuestionModel RunDelayRequiredQuestion => Question(Resources.RunDelayQuestion, Resources.RunDelayTitle, Resources.RunDelayDescription);
        public IParameterContentModel MinMaxReferenceContent => Build(_coordinator.MinMaxReferenceModels, Resources.MinimumAndMaximumReferenceTitle, Resources.MinimumAndMaximumReferenceDescription);
        public IParameterContentModel AutoModeReferenceSelectContent => Build(_coordinator.AutoModeReferenceSelectModels, Resources.AutoModeReferenceSelectionTitle, Resources.AutoModeReferenceSelectionDescription);
        public IParameterContentModel AutoModePresetReferenceContent => Build(_coordinator.AutoModePresetReferenceModels);
        public IIoParameterContentModel AutoModeAnalogReferenceContent => BuildIo(_coordinator.AutoModeAnalogReferenceModels);
        public IParameterContentModel ManualModeReferenceSelectContent => Build(_coordinator.ManualModeReferenceSelectModels, Resources.ManualModeReferenceSelectionTitle, Resources.ManualModeReferenceSelectionDescription);
        public IParameterContentModel ManualModePresetReferenceContent => Build(_coordinator.ManualModePresetReferenceModels);
        public IIoParameterContentModel ManualModeAnalogReferenceContent => BuildIo(_coordinator.ManualModeAnalogReferenceModels);
        /// <summary>
        /// An explicit null title replaces Build's empty-string default, so each monitoring section
        /// passes null to the factory and carries only the shared monitoring description.
        /// </summary>
        public IParameterContentModel AutoAndManualBoolMonitoringContent => Build(_coordinator.AutoAndManualBoolMonitoringModels, null, Resources.MonitoringDescription);
        public IParameterContentModel AutoAndManualValueMonitoringContent => Build(_coordinator.AutoAndManualValueMonitoringModels, null, Resources.MonitoringDescription);
        public IParameterContentModel AutoAndManualWordMonitoringContent => Build(_coordinator.AutoAndManualWordMonitoringModels, null, Resources.MonitoringDescription);
    }
}
