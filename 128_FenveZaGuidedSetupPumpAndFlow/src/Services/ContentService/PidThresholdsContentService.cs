using System.ComponentModel;

using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.PumpAndFlow.Properties;
using FenveZa.GuidedSetup.Shared.ContextHelp;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Repositories;
using FenveZa.GuidedSetup.Shared.Services.ContentService;

using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService
{
    /// <summary>
    /// The PID Thresholds Content Service.
    /// </summary>
    public sealed class PidThresholdsContentService : ContentServiceBase, IPidThresholdsContentService
    {
        /// <summary>
        /// The PID Thresholds Coordinator.
        /// </summary>
        private readonly IPidThresholdsCoordinator _coordinator;

        /// <summary>
        /// The Parameter Content Model Factory.
        /// </summary>
        private readonly IParameterContentModelFactory _parameterContentModelFactory;

        /// <summary>
        /// The Content Repository.
        /// </summary>
        private readonly IContentRepository _contentRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="PidThresholdsContentService"/> class.
        /// </summary>
        /// <param name="coordinator">The PID Thresholds Coordinator.</param>
        /// <param name="parameterContentModelFactory">The Parameter Content Model Factory.</param>
        /// <param name="contentRepository">The Content Repository.</param>
        public PidThresholdsContentService(
            IPidThresholdsCoordinator coordinator,
            IParameterContentModelFactory parameterContentModelFactory,
            IContentRepository contentRepository)
        {
            // Dependencies are stored before the handler is attached, so a PropertyChanged raised
            // by the coordinator never finds the factory or repository unset.
            _coordinator = coordinator;
            _parameterContentModelFactory = parameterContentModelFactory;
            _contentRepository = contentRepository;

            // The subscription lasts as long as the coordinator, so this service stays referenced
            // by it; there is no matching unsubscribe in this class.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        /// <summary>
        /// Gets the <see cref="IParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IParameterContentModel TitleContent =>
            _parameterContentModelFactory.Build(
                Resources.PidThresholds_Title,
                Resources.PidThresholds_Description,
                new ContextHelpModel
                {
                    ContextHelpId = "tab-PidThresholds"
                });

        /// <summary>
        /// Gets the <see cref="IParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IParameterContentModel HighThresholdContent
        {
            get
            {
                // The models are read on every get, so each access builds a new content model from
                // the coordinator's current list rather than a cached one.
                var models = _coordinator.HighThresholdModels;
                return _parameterContentModelFactory.Build(
                    models,
                    Resources.PidThresholds_HighThreshold_Title,
                    Resources.PidThresholds_HighThreshold_Description,
                    new ContextHelpModel
                    {
                        ContextHelpId = "pidThresholds_highThreshold"
                    });
            }
        }

        /// <summary>
        /// Gets the <see cref="IMultipleChoiceQuestionModel"/> asking if the high threshold should trip.
        /// </summary>
        public IMultipleChoiceQuestionModel HighTripQuestion =>
            new MultipleChoiceQuestionModel
            {
                Title = string.Empty,
                Description = string.Empty,
                Question = Resources.PidThresholdsHighTripQuestion,
                Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                QuestionContextHelp = new ContextHelpModel
                {
                    ContextHelpId = "pidThresholds_highTripQuestion"
                }
            };

        /// <summary>
        /// Gets the <see cref="IMultipleChoiceQuestionModel"/> asking if the low threshold should trip.
        /// </summary>
        public IMultipleChoiceQuestionModel LowThresholdQuestion =>
            new MultipleChoiceQuestionModel
            {
                Title = Resources.PidThresholds_LowSetup_Title,
                Description = Resources.PidThresholds_LowSetup_Description,
                Question = Resources.PidThresholdsLowTripQuestion,
                Items = _contentRepository.YesNoQuestionsKeyValuePairs,
                QuestionContextHelp = new ContextHelpModel
                {
                    ContextHelpId = "pidThresholds_lowThreshold"
                }
            };

        /// <summary>
        /// Gets the <see cref="IParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IParameterContentModel HighTripThresholdContent
        {
            // This group has empty title and description, so it renders as a continuation of the
            // high threshold section above it.
            get
            {
                // No handler entry raises a change for this property, so the UI only sees new
                // models when it reads the property again for another reason.
                var models = _coordinator.HighTripThresholdModels;
                return _parameterContentModelFactory.Build(
                    models,
                    string.Empty,
                    string.Empty);
            }
        }

        /// <summary>
        /// Gets the <see cref="IParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IParameterContentModel LowThresholdContent
        {
            get
            {
                // This is the only coordinator list whose change is forwarded by this service; see
                // the handler below.
                var models = _coordinator.LowThresholdModels;
                return _parameterContentModelFactory.Build(
                    models,
                    string.Empty,
                    string.Empty);
            }
        }

        /// <summary>
        /// Gets the <see cref="IParameterContentModel"/> for the content shown in the UI.
        /// </summary>
        public IParameterContentModel PIDFeedbackHighSleepEnableContent
        {
            // The group has no heading of its own and relies on the surrounding section for its
            // title and help.
            get
            {
                var models = _coordinator.PIDFeedbackHighSleepEnableModels;
                return _parameterContentModelFactory.Build(
                    models,
                    string.Empty,
                    string.Empty);
            }
        }

        /// <summary>
        /// Coordinator property changed event handler.
        /// </summary>
        /// <param name="sender">The sender. Not used.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to LowThresholdModels is forwarded; changes to the high threshold,
            // high trip or sleep enable lists are ignored here, so their content stays as last
            // read until the binding refreshes. The name is compared with nameof, so renaming the
            // coordinator property keeps this check in step.
            if (Equals(e.PropertyName, nameof(IPidThresholdsCoordinator.LowThresholdModels)))
            {
                // Raising the content property's name makes the binding call the getter again,
                // which rebuilds the model from the new list.
                RaisePropertyChanged(nameof(LowThresholdContent));
            }
        }
    }
}
