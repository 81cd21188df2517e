using System.ComponentModel;

using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.PumpAndFlow.Properties;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Models.Io;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService;

using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService
{
    /// <summary>
    /// The start stop setup content service.
    /// </summary>
    public sealed class StartStopSetupContentService : ContentServiceBase, IStartStopSetupContentService
    {
        /// <summary>
        /// The Content Repository.
        /// </summary>
        private readonly IContentRepository _contentRepository;

        /// <summary>
        /// The IO Parameter Content Model Factory.
        /// </summary>
        private readonly IIoParameterContentModelFactory _ioParameterContentModelFactory;

        /// <summary>
        /// The Parameter Content Model Factory.
        /// </summary>
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        /// <summary>
        /// The start stop setup coordinator.
        /// </summary>
        private readonly IStartStopSetupCoordinator _coordinator;

        /// <summary>
        /// Initializes a new instance of the <see cref="StartStopSetupContentService"/> class.
        /// </summary>
        /// <param name="coordinator">The start stop setup coordinator.</param>
        /// <param name="parameterContentModelFactory">The Parameter Content Model Factory.</param>
        /// <param name="ioParameterContentModelFactory">The IO Parameter Content Model Factory.</param>
        /// <param name="contentRepository">The Content Repository.</param>
        public StartStopSetupContentService(
            IStartStopSetupCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory,
            IIoParameterContentModelFactory ioParameterContentModelFactory,
            IContentRepository contentRepository)
        {
            // Assignments come first so that the handler attached below never sees unset fields.
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _ioParameterContentModelFactory = ioParameterContentModelFactory;
            _contentRepository = contentRepository;

            // This service stays reachable from the coordinator through this handler; nothing here
            // detaches it.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        /// <summary>
        /// Gets the <see cref="IParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IParameterContentModel TitleContent =>
            _parameterContentModelFactory.Build(
                Resources.StartStop_Title,
                Resources.StartStop_Description,
                new ContextHelpModel
                {
                    ContextHelpId = "tab-StartStop"
                });

        /// <summary>
        /// Gets the <see cref="IParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IParameterContentModel WakeAndSleepContent
        {
            get
            {
                // The model is rebuilt from the coordinator's current list on every read; this
                // list has no change forwarding in the handler.
                var models = _coordinator.WakeAndSleepModels;
                return _parameterContentModelFactory.Build(
                    models,
                    Resources.StartStop_WakeAndSleep_Title,
                    Resources.StartStop_WakeAndSleep_Description,
                    new ContextHelpModel
                    {
                        ContextHelpId = "startStop_WakeAndSleep"
                    });
            }
        }

        /// <summary>
        /// Gets the <see cref="IMultipleChoiceQuestionModel"/> asking if the sleep threshold is assisted.
        /// </summary>
        public IMultipleChoiceQuestionModel AssistSleepThresholdQuestion =>
            new MultipleChoiceQuestionModel
            {
                Question = Resources.StartStop_AssistSleepThreshold_Question,
                Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                QuestionContextHelp = new ContextHelpModel
                {
                    ContextHelpId = "startStop_AssistSleepThresholdQuestion"
                }
            };

        /// <summary>
        /// Gets the <see cref="IParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IParameterContentModel AssistSleepThresholdContent
        {
            get
            {
                // Empty title and description, so this group appears under the assist sleep
                // question rather than as its own section.
                var models = _coordinator.AssistSleepThresholdModels;
                return _parameterContentModelFactory.Build(
                    models,
                    string.Empty,
                    string.Empty);
            }
        }

        /// <summary>
        /// Gets the <see cref="IParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IParameterContentModel PipeFillingContent
        {
            get
            {
                // Changes to PipeFillingModels are forwarded, so this section is rebuilt when the
                // coordinator replaces that list.
                var models = _coordinator.PipeFillingModels;
                return _parameterContentModelFactory.Build(
                    models,
                    Resources.StartStop_PipeFilling_Title,
                    Resources.StartStop_PipeFilling_Description,
                    new ContextHelpModel
                    {
                        ContextHelpId = "startStop_PipeFilling"
                    });
            }
        }

        /// <summary>
        /// Gets the <see cref="IIoParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IIoParameterContentModel PipeFillingIoContent
        {
            get
            {
                // IO models go through the IO factory; the heading comes from the pipe filling
                // section above.
                var models = _coordinator.PipeFillingIoModels;
                return _ioParameterContentModelFactory.Build(
                    models,
                    string.Empty,
                    string.Empty);
            }
        }

        /// <summary>
        /// Gets the <see cref="IMultipleChoiceQuestionModel"/>.
        /// </summary>
        public IMultipleChoiceQuestionModel LevelSwitchesQuestion =>
            new MultipleChoiceQuestionModel
            {
                Title = Resources.StartStop_LevelSwitches_Title,
                Description = Resources.StartStop_LevelSwitches_Description,
                Question = Resources.StartStop_LevelSwitches_Question,
                Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                TitleContextHelp = new ContextHelpModel
                {
                    ContextHelpId = "startStop_LevelSwitches"
                },
                QuestionContextHelp = new ContextHelpModel
                {
                    ContextHelpId = "startStop_LevelSwitchesQuestion"
                }
            };

        /// <summary>
        /// Gets the <see cref="IParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IParameterContentModel LevelSwitchesContent
        {
            get
            {
                // Unlike the IO list below, changes to LevelSwitchesModels are not forwarded, so
                // this group only updates when it is read again.
                var models = _coordinator.LevelSwitchesModels;
                return _parameterContentModelFactory.Build(
                    models,
                    string.Empty,
                    string.Empty);
            }
        }

        /// <summary>
        /// Gets the <see cref="IIoParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IIoParameterContentModel LevelSwitchesIoContent
        {
            get
            {
                // Forwarded by the handler, so input selection for the level switches updates when
                // the coordinator's list changes.
                var models = _coordinator.LevelSwitchesIoModels;
                return _ioParameterContentModelFactory.Build(
                    models,
                    string.Empty,
                    string.Empty);
            }
        }

        /// <summary>
        /// Gets the <see cref="IParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IParameterContentModel OverCycleContent
        {
            get
            {
                // Forwarded by the handler like the pipe filling lists.
                var models = _coordinator.OverCycleModels;
                return _parameterContentModelFactory.Build(
                    models,
                    Resources.StartStop_OverCycle_Title,
                    Resources.StartStop_OverCycle_Description,
                    new ContextHelpModel
                    {
                    ContextHelpId = "startStop_OverCycle"
                    });
            }
        }

        /// <summary>
        /// Coordinator property changed event handler.
        /// </summary>
        /// <param name="sender">The sender. Not used.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each branch maps one coordinator list name to the content property built from it;
            // names are compared with nameof so they stay matched after a rename.
            if (Equals(e.PropertyName, nameof(IStartStopSetupCoordinator.PipeFillingModels)))
            {
                RaisePropertyChanged(nameof(PipeFillingContent));
            }

            // The IO and parameter lists for pipe filling are notified separately, so either can
            // change without rebuilding the other.
            if (Equals(e.PropertyName, nameof(IStartStopSetupCoordinator.PipeFillingIoModels)))
            {
                RaisePropertyChanged(nameof(PipeFillingIoContent));
            }

            // Only the IO list for level switches is forwarded; LevelSwitchesModels,
            // WakeAndSleepModels and AssistSleepThresholdModels have no branch here.
            if (Equals(e.PropertyName, nameof(IStartStopSetupCoordinator.LevelSwitchesIoModels)))
            {
                RaisePropertyChanged(nameof(LevelSwitchesIoContent));
            }

            // An event with a null or unlisted property name matches no branch and raises nothing.
            if (Equals(e.PropertyName, nameof(IStartStopSetupCoordinator.OverCycleModels)))
            {
                RaisePropertyChanged(nameof(OverCycleContent));
            }
        }
    }
}
