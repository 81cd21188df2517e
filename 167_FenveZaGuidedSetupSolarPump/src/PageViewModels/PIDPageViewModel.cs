/*
 * Presents the PID setup page by reading content models from the content service and mapping them
 * through AutoMapper into the view models the page binds to. Two yes/no questions (the high and
 * the low threshold) are kept in step with the coordinator in both directions. A change to a
 * question's SelectedValue is written to the coordinator. A coordinator change to the matching
 * flag is pushed back into the question. Other coordinator notifications are relayed as
 * PropertyChanged for this page's own visibility and content properties. Those properties read the
 * coordinator or remap content on every get.
 */
using AutoMapper;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Content;
using FenveZa.GuidedSetup.SolarPump.Coordinators;
using FenveZa.GuidedSetup.SolarPump.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.SolarPump.PageViewModels
{
    /// <summary>
    /// PID page view model
    /// </summary>
    public sealed class PIDPageViewModel : PageViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Holds the shared page state: the question answers are written here, and its
        /// PropertyChanged events drive every refresh raised by this view model.
        /// </summary>
        private readonly IPIDCoordinator _coordinator;
        private readonly IPIDContentService _contentService;
        private readonly IMapper _mapper;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public PIDPageViewModel(IPageViewModelAggregateService aggregateService,
                                IPIDCoordinator coordinator,
                                IPIDContentService contentService,
                                IMapper mapper) : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _mapper = mapper;

            // Subscribed before the question view models are assigned, so
            // CoordinatorOnPropertyChanged guards each question with a null check before using it.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

            // Pump PID high threshold required question
            PumpPIDHighThresholdRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(_contentService.PumpPIDHighThresholdRequiredQuestion);
            // If the content service supplies no question content, the mapper can return null. The
            // property then stays null and no handler is attached to it.
            if (PumpPIDHighThresholdRequiredQuestionViewModel != null)
            {
                // The answer is seeded from the coordinator before the handler is attached, so
                // this first assignment is not forwarded back to the coordinator.
                PumpPIDHighThresholdRequiredQuestionViewModel.SelectedValue = coordinator.IsPumpPIDHighThresholdRequired;

                // Removing the handler before adding it means this handler is attached to the
                // question at most once.
                PumpPIDHighThresholdRequiredQuestionViewModel.PropertyChanged -= PumpPIDHighThresholdQuestionOnPropertyChanged;
                PumpPIDHighThresholdRequiredQuestionViewModel.PropertyChanged += PumpPIDHighThresholdQuestionOnPropertyChanged;
            }

            // Pump PID low threshold required question
            PumpPIDLowThresholdRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(_contentService.PumpPIDLowThresholdRequiredQuestion);
            if (PumpPIDLowThresholdRequiredQuestionViewModel != null)
            {
                PumpPIDLowThresholdRequiredQuestionViewModel.SelectedValue = coordinator.IsPumpPIDLowThresholdRequired;

                PumpPIDLowThresholdRequiredQuestionViewModel.PropertyChanged -= PumpPIDLowThresholdQuestionOnPropertyChanged;
                PumpPIDLowThresholdRequiredQuestionViewModel.PropertyChanged += PumpPIDLowThresholdQuestionOnPropertyChanged;
            }
        }

        #endregion

        #region PIDDisabled Notification

        /// <summary>
        /// Both null and "" count as no message. Any other string, even whitespace, makes this
        /// true.
        /// </summary>
        public bool HasPIDDisabledErrorMessage => !string.IsNullOrEmpty(_coordinator.PIDDisabledErrorMessage);

        public string PIDDisabledErrorMessage => _coordinator.PIDDisabledErrorMessage;

        #endregion

        #region PumpPIDHighThresholdRequiredQuestion

        public IMultipleChoiceQuestionViewModel PumpPIDHighThresholdRequiredQuestionViewModel { get; }

        private void PumpPIDHighThresholdQuestionOnPropertyChanged(object sender,
                                                                   System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The question raises notifications for several properties. Only a change to
            // SelectedValue is copied to the coordinator.
            if (Equals(e.PropertyName, nameof(PumpPIDHighThresholdRequiredQuestionViewModel.SelectedValue)))
            {
                _coordinator.IsPumpPIDHighThresholdRequired = PumpPIDHighThresholdRequiredQuestionViewModel.SelectedValue;
            }
        }

        #endregion

        #region PumpPIDLowThresholdRequiredQuestion

        public IMultipleChoiceQuestionViewModel PumpPIDLowThresholdRequiredQuestionViewModel { get; }

        /// <summary>
        /// Mirrors the high-threshold handler, but writes to the coordinator's low-threshold flag.
        /// </summary>
        private void PumpPIDLowThresholdQuestionOnPropertyChanged(object sender,
                                                                  System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(PumpPIDLowThresholdRequiredQuestionViewModel.SelectedValue)))
            {
                _coordinator.IsPumpPIDLowThresholdRequired = PumpPIDLowThresholdRequiredQuestionViewModel.SelectedValue;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Refreshed through the PumpPIDFeedbackLossSpeedApplicable case in
        /// CoordinatorOnPropertyChanged.
        /// </summary>
        public bool PIDFeedbackLossSpeedVisible => _coordinator.PumpPIDFeedbackLossSpeedApplicable;

        /// <summary>
        /// Coordinator property changed
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Bindings listen to this view model, not to the coordinator. Each case therefore maps
            // a coordinator property name to the dependent property name here, so the view
            // re-reads that property.
            switch (e.PropertyName)
            {
                // Raising the content view model's name is enough, because its getter remaps from
                // the content service on every read.
                case nameof(IPIDCoordinator.PumpPIDMonitoringContentModels):
                    RaisePropertyChanged(nameof(PumpPIDMonitoringContentViewModel));
                    break;

                case nameof(IPIDCoordinator.PumpPIDAnalogFeedbackContentModels):
                    RaisePropertyChanged(nameof(PumpPIDAnalogFeedbackContentViewModel));
                    break;

                case nameof(IPIDCoordinator.PumpPIDFeedbackLossSpeedApplicable):
                    RaisePropertyChanged(nameof(PIDFeedbackLossSpeedVisible));
                    break;

                case nameof(IPIDCoordinator.PumpPIDHighThresholdControlSetupApplicable):
                    RaisePropertyChanged(nameof(PumpPIDHighThresholdViewModelVisible));
                    break;

                case nameof(IPIDCoordinator.PumpPIDLowThresholdControlSetupApplicable):
                    RaisePropertyChanged(nameof(PumpPIDLowThresholdViewModelVisible));
                    break;

                // The mapper may have returned null in the constructor, so the value is set only
                // when the question view model exists.
                case nameof(IPIDCoordinator.IsPumpPIDHighThresholdRequired):
                    if (PumpPIDHighThresholdRequiredQuestionViewModel != null)
                        PumpPIDHighThresholdRequiredQuestionViewModel.SelectedValue = _coordinator.IsPumpPIDHighThresholdRequired;
                    break;

                // The value is set only when the question view model exists.
                case nameof(IPIDCoordinator.IsPumpPIDLowThresholdRequired):
                    if (PumpPIDLowThresholdRequiredQuestionViewModel != null)
                        PumpPIDLowThresholdRequiredQuestionViewModel.SelectedValue = _coordinator.IsPumpPIDLowThresholdRequired;
                    break;

                // Coordinator properties with no case here cause no notification from this view
                // model.
                default:
                    break;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Refreshed when the coordinator reports PumpPIDHighThresholdControlSetupApplicable; the
        /// low-threshold flag below works the same way with its own coordinator property.
        /// </summary>
        public bool PumpPIDHighThresholdViewModelVisible => _coordinator.PumpPIDHighThresholdControlSetupApplicable;

        public bool PumpPIDLowThresholdViewModelVisible => _coordinator.PumpPIDLowThresholdControlSetupApplicable;

        /// <summary>
        /// Every content property calls the mapper on each get, so a binding that re-reads it gets
        /// a freshly mapped object built from the content service's current value.
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() => _contentService.TitleContent);

        public IIoParameterContentViewModel PumpPIDAnalogFeedbackContentViewModel => GetIoParameterContentViewModel(() => _contentService.PumpPIDAnalogFeedbackContent);

        public IParameterContentViewModel PumpPIDFeedbackSetupContentViewModel => GetParameterContentViewModel(() => _contentService.PumpPIDFeedbackSetupContent);

        public IParameterContentViewModel PumpPIDFeedbackLossSpeedContentViewModel => GetParameterContentViewModel(() => _contentService.PumpPIDFeedbackLossSpeedContent);

        public IParameterContentViewModel PumpPIDSetpointContentViewModel => GetParameterContentViewModel(() => _contentService.PumpPIDSetpointContent);

        public IParameterContentViewModel PumpPIDGainsContentViewModel => GetParameterContentViewModel(() => _contentService.PumpPIDGainsContent);

        public IParameterContentViewModel PumpPIDErrorResponseContentViewModel => GetParameterContentViewModel(() => _contentService.PumpPIDErrorResponseContent);

        public IParameterContentViewModel PumpPIDHighThresholdContentViewModel => GetParameterContentViewModel(() => _contentService.PumpPIDHighThresholdContent);

        public IParameterContentViewModel PumpPIDLowThresholdContentViewModel => GetParameterContentViewModel(() => _contentService.PumpPIDLowThresholdContent);

        public IParameterContentViewModel MonitoringTitleContentViewModel => GetParameterContentViewModel(() => _contentService.MonitoringTitleContent);

        public IParameterContentViewModel MonitoringNotRequiredContentViewModel => GetParameterContentViewModel(() => _contentService.MonitoringNotRequiredContent);

        public IParameterContentViewModel PumpPIDMonitoringContentViewModel => GetParameterContentViewModel(() => _contentService.PumpPIDMonitoringContent);
        #endregion

        #region Helper Methods
        
        /// <summary>
        /// Gets the parameter content view model
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(System.Func<IParameterContentModel> func)
        {
            // The delegate is invoked only here, so the content service is read when the property
            // is accessed and not when the view model is constructed.
            var parameterContentModel = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }

        /// <summary>
        /// Gets the io parameter content view model
        /// </summary>
        private IIoParameterContentViewModel GetIoParameterContentViewModel(System.Func<IIoParameterContentModel> func)
        {
            var parameterContentModel = func.Invoke();
            // Same as above, but for content that also carries IO details, mapped to
            // IIoParameterContentViewModel.
            return _mapper.Map<IIoParameterContentViewModel>(parameterContentModel);
        }


        #endregion
    }
}
