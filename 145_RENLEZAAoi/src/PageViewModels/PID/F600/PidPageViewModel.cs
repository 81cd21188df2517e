/*
 * Builds the F600 PID setup page. It maps content models from the content service into view models
 * through AutoMapper, and sends the user's answers back out. The constructor creates four question
 * view models: user unit, setpoint, differential gain and inverted error response. It seeds each
 * one from the coordinator or the user unit setting, then attaches a handler that writes later
 * changes back. The coordinator's and the content service's change notifications are re-raised
 * under this page's property names so bindings refresh. The content properties map the current
 * content model each time they are read, rather than caching it.
 */
using System.Linq;
using RENLEZA.Aoi.Coordinators.Pid.F600;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;
using System.ComponentModel;
using RENLEZA.Aoi.Helpers;
using RENLEZA.Aoi.Services.ContentService.Pid.F600;
using RENLEZA.Aoi.Settings.UserUnit;
using RENLEZA.Aoi.ViewModels.Units;
using AutoMapper;

namespace RENLEZA.Aoi.PageViewModels.PID.F600
{
    /// <summary>
    /// The <see cref="PidPageViewModel"/> class represents the View Model for the PID module Page View.
    /// </summary>
    public sealed class PidPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// The coordinator holds the PID setup answers and the flags that decide which sections
        /// apply; it is both read from and written to by this page.
        /// </summary>
        private readonly IPidSetupCoordinator _coordinator;
        /// <summary>
        /// The content service supplies the content models that are mapped into view models on
        /// demand; it is only read from and listened to.
        /// </summary>
        private readonly IPidSetupContentService _contentService;
        /// <summary>
        /// Holds the selected user unit, which the unit question is seeded from and writes back to.
        /// </summary>
        private readonly IUserUnitSetting _userUnitSetting;
        private readonly IMapper _mapper;

        /// <summary>
        /// Handlers on the content service and the coordinator are attached before the question
        /// view models are built.
        /// </summary>
        public PidPageViewModel(IPageViewModelAggregateService aggregateService, 
            IPidSetupCoordinator coordinator,
            IPidSetupContentService contentService,
            IUserUnitSetting userUnitSetting,
            IMapper mapper) : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _userUnitSetting = userUnitSetting;
            _mapper = mapper;
            // Changes to the content service's models are forwarded by
            // ContentServiceOnPropertyChanged.
            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

            // The user unit question is a selection view model that wraps an inner question, so
            // two levels can be null.
            var userUnitSelectionModel = _contentService.UserUnitQuestion;
            UserUnitQuestionViewModel = _mapper.Map<IUserUnitSelectionViewModel>(userUnitSelectionModel);
            // The null-conditional check covers both a null mapping result and a missing inner
            // question.
            if (UserUnitQuestionViewModel?.UnitQuestionViewModel != null)
            {
                // The selection is seeded from the stored unit's Key before the handler is
                // attached, so seeding does not run the handler and write the same unit back.
                UserUnitQuestionViewModel.UnitQuestionViewModel.SelectedValue = userUnitSetting.UserUnitSelected.Key;
                UserUnitQuestionViewModel.UnitQuestionViewModel.PropertyChanged += UserUnitQuestionViewModelOnPropertyChanged;
            }            

            var setpointQuestionContentModel = _contentService.SetpointQuestion;
            SetpointQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(setpointQuestionContentModel);
            if (SetpointQuestionViewModel != null)
            {
                // The seed comes before the subscription for the same reason: attaching the
                // handler first would push the initial value straight back to the coordinator.
                SetpointQuestionViewModel.SelectedValue = coordinator.IsMoreThanOneSetpointRequired;
                SetpointQuestionViewModel.PropertyChanged += SetpointQuestionContentOnPropertyChanged;
            }


            // If the mapping yields null, the property stays null and no handler is attached, so
            // that answer can never reach the coordinator.
            var differentialQuestionContentModel = _contentService.DifferentialGainRequiredQuestion;
            DiffGainsQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(differentialQuestionContentModel);
            if (DiffGainsQuestionViewModel != null)
            {
                DiffGainsQuestionViewModel.SelectedValue = coordinator.IsDifferentialGainRequired;
                DiffGainsQuestionViewModel.PropertyChanged += DifferentialGainsViewModelOnPropertyChanged;
            }

            var errorResponseInvertedQuestionContentModel = _contentService.PidErrorResponseInvertedQuestion;
            ErrorResponseInvertedQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(errorResponseInvertedQuestionContentModel);
            if (ErrorResponseInvertedQuestionViewModel != null)
            {
                ErrorResponseInvertedQuestionViewModel.SelectedValue = coordinator.PidErrorResponseInverted;
                ErrorResponseInvertedQuestionViewModel.PropertyChanged += ErrorResponseViewModelOnPropertyChanged;
            }
        }

        /// <summary>
        /// Translates coordinator property names into this page's property names. For example,
        /// SetpointIoSetupApplicable becomes SetpointIoContentVisible, so the view re-reads the
        /// wrapper property that mirrors it.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(_coordinator.SetpointIoSetupApplicable)))
            {
                RaisePropertyChanged(nameof(SetpointIoContentVisible));
            }

            if (Equals(e.PropertyName, nameof(_coordinator.DiffGainSetupApplicable)))
            {
                RaisePropertyChanged(nameof(DiffGainsContentVisible));
            }

            if (Equals(e.PropertyName, nameof(_coordinator.IsFixedFrequencyOrSpeedApplication)))
            {
                RaisePropertyChanged(nameof(IsFixedFrequencyOrSpeedApplication));
            }
        }

        /// <summary>
        /// Maps content-service property names onto the page properties that wrap them, so a
        /// replaced content model is mapped again on the next read.
        /// </summary>
        private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(_contentService.PidFeedback)))
            {
                RaisePropertyChanged(nameof(PidFeedbackContentViewModel));
            }

            if (Equals(e.PropertyName, nameof(_contentService.SetpointContent)))
            {
                RaisePropertyChanged(nameof(SetpointContent));
            }

            if (Equals(e.PropertyName, nameof(_contentService.SetpointIoContent)))
            {
                RaisePropertyChanged(nameof(SetpointIoContent));
            }

            if (Equals(e.PropertyName, nameof(_contentService.PidFeedbackAnalogInputMode)))
            {
                RaisePropertyChanged(nameof(PidFeedbackAnalogInputModeViewModel));
            }
        }

        /// <summary>
        /// Exposes the Title TitleContent ViewModel to the View.
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel
        {
            get
            {
                // Maps on each read, so the result reflects whatever TitleContent holds at that
                // moment.
                return GetParameterContentViewModel(() => _contentService.TitleContent);
            }
        }


        /// <summary>
        /// Assigned once in the constructor and may be null when the mapping produced nothing.
        /// </summary>
        public IUserUnitSelectionViewModel UserUnitQuestionViewModel { get; }

        /// <summary>
        /// Exposes the PID Feedback Io ViewModel to the View.
        /// </summary>
        public IIoParameterContentViewModel PidFeedbackAnalogInputIoContent
        {
            get
            {
                return GetIoParameterContentViewModel(() => _contentService.PidFeedbackAnalogInputIo);
            }
        }

        /// <summary>
        /// Exposes the PID Feedback analog input mode  ViewModel to the View.
        /// </summary>
        public IParameterContentViewModel PidFeedbackAnalogInputModeViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.PidFeedbackAnalogInputMode);
            }
        }

        /// <summary>
        /// Exposes the PID Feedback ViewModel to the View.
        /// </summary>
        public IParameterContentViewModel PidFeedbackContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.PidFeedback);
            }
        }

        public IParameterContentViewModel SetpointContent
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.SetpointContent);
            }
        }

        /// <summary>
        /// Mirrors the coordinator flag; the refresh comes from CoordinatorOnPropertyChanged.
        /// </summary>
        public bool SetpointIoContentVisible
        {
            get
            {
                return _coordinator.SetpointIoSetupApplicable;
            }
        }
        public IIoParameterContentViewModel SetpointIoContent
        {
            get
            {
                return GetIoParameterContentViewModel(() => _contentService.SetpointIoContent);
            }
        }

        public IMultipleChoiceQuestionViewModel DiffGainsQuestionViewModel { get; }

        public IParameterContentViewModel PropIntGainContent
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.PropIntGainContent);
            }
        }

        public bool DiffGainsContentVisible
        {
            get
            {
                return _coordinator.DiffGainSetupApplicable;
            }
        }

        public IParameterContentViewModel DiffGainsContent
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.DiffGainContent);
            }
        }

        public IMultipleChoiceQuestionViewModel SetpointQuestionViewModel { get; }

        /// <summary>
        /// Writes a new unit selection back to the user unit setting by looking up the unit whose
        /// Key equals the selected value.
        /// </summary>
        private void UserUnitQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(UserUnitQuestionViewModel.UnitQuestionViewModel.SelectedValue)))
            {
                // Single requires exactly one entry in UserUnits with that Key; it throws if there
                // is no match or more than one.
                _userUnitSetting.UserUnitSelected = _userUnitSetting.UserUnits.Single(x =>
                    Equals(x.Key, UserUnitQuestionViewModel.UnitQuestionViewModel.SelectedValue));
            }
        }

        /// <summary>
        /// Copies the setpoint answer to the coordinator, which may then change
        /// SetpointIoSetupApplicable and so the visibility raised above.
        /// </summary>
        private void SetpointQuestionContentOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(SetpointQuestionViewModel.SelectedValue)))
            {
                _coordinator.IsMoreThanOneSetpointRequired = SetpointQuestionViewModel.SelectedValue;
            }
        }

        /// <summary>
        /// Copies the differential gain answer to the coordinator, whose DiffGainSetupApplicable
        /// then drives DiffGainsContentVisible.
        /// </summary>
        private void DifferentialGainsViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(DiffGainsQuestionViewModel.SelectedValue)))
            {
                _coordinator.IsDifferentialGainRequired = DiffGainsQuestionViewModel.SelectedValue;
            }
        }

        public IMultipleChoiceQuestionViewModel ErrorResponseInvertedQuestionViewModel { get; }

        /// <summary>
        /// Copies the inverted-response answer to the coordinator's PidErrorResponseInverted.
        /// </summary>
        private void ErrorResponseViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(ErrorResponseInvertedQuestionViewModel.SelectedValue)))
            {
                _coordinator.PidErrorResponseInverted = ErrorResponseInvertedQuestionViewModel.SelectedValue;
            }
        }

        public IParameterContentViewModel FixedFrequencyOrSpeedContent
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.FixedFrequencyOrSpeedContent);
            }
        }

        /// <summary>
        /// Mirrors the coordinator flag; its change notification is forwarded in
        /// CoordinatorOnPropertyChanged.
        /// </summary>
        public bool IsFixedFrequencyOrSpeedApplication
        {
            get
            {
                return _coordinator.IsFixedFrequencyOrSpeedApplication;
            }
        }

        /// <summary>
        /// Both response images are mapped on every read.
        /// </summary>
        public IImageContentViewModel NormalResponseImageContentViewModel
        {
            get
            {
                var imageContentModel = _contentService.ErrorResponseNormalImage;
                return _mapper.Map<IImageContentViewModel>(imageContentModel);
            }
        }

        public IImageContentViewModel InverseResponseImageContentViewModel
        {
            get
            {
                var imageContentModel = _contentService.ErrorResponseInvertedImage;
                return _mapper.Map<IImageContentViewModel>(imageContentModel);
            }
        }

        /// <summary>
        /// Takes a delegate instead of a model so the content-service property is read only when
        /// the getter runs, giving the current model each time.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(System.Func<IParameterContentModel> func)
        {
            var parameterContentModel = func();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }

        /// <summary>
        /// Same as GetParameterContentViewModel, but maps to the IO parameter view model type.
        /// </summary>
        private IIoParameterContentViewModel GetIoParameterContentViewModel(System.Func<IIoParameterContentModel> func)
        {
            var parameterContentModel = func();
            return _mapper.Map<IIoParameterContentViewModel>(parameterContentModel);
        }

        /// <summary>
        /// Exposes the PidDisabled ViewModel to the View.
        /// </summary>
        public IParameterContentViewModel PidDisabledContent
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.PidDisabledContent);
            }
        }

        /// <summary>
        /// Reads the coordinator's FixedFrequencyOrSpeedConfigApplicable on each access.
        /// </summary>
        public bool FixedFrequencyOrSpeedContentVisible
        {
            get
            {
                return _coordinator.FixedFrequencyOrSpeedConfigApplicable;
            }
        }
    }
}
