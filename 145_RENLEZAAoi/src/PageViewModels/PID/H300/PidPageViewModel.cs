/*
 * Builds the H300 PID setup page. The constructor maps four question view models from the content
 * service, seeds each from the coordinator, then attaches a handler that writes the user's answer
 * back to the coordinator. Only the coordinator is listened to. Its flag changes are re-raised as
 * this page's visibility properties, and a change of reference source is re-raised as
 * PidReferenceContent. Content properties map the content service's current model through
 * AutoMapper on each read.
 */
using RENLEZA.Aoi.Coordinators.Pid.H300;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;
using RENLEZA.Aoi.Services.ContentService.Pid.H300;
using RENLEZA.Aoi.ViewModels.Units;
using AutoMapper;
using System.ComponentModel;

namespace RENLEZA.Aoi.PageViewModels.PID.H300
{
    /// <summary>
    /// The <see cref="PidPageViewModel"/> class represents the View Model for the PID module Page View.
    /// </summary>
    public sealed class PidPageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Holds the PID answers and the applicability flags that this page mirrors and updates.
        /// </summary>
        private readonly IPidSetupCoordinator _coordinator;
        private readonly IPidSetupContentService _contentService;
        private readonly IMapper _mapper;

        /// <summary>
        /// Unlike the F600 page, this one does not subscribe to the content service, so content
        /// models are only picked up when a getter runs.
        /// </summary>
        public PidPageViewModel(IPageViewModelAggregateService aggregateService, 
            IPidSetupCoordinator coordinator,
            IPidSetupContentService contentService,
            IMapper mapper) : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _mapper = mapper;
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
            
            var pidReferenceQuestionContentModel = _contentService.PidReferenceQuestion;
            PidReferenceQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(pidReferenceQuestionContentModel);
            if (PidReferenceQuestionViewModel != null)
            {
                // The reference source is an enum, so it is cast to its integer value to seed the
                // question. For example, a source with underlying value 0 seeds the selection 0.
                PidReferenceQuestionViewModel.SelectedValue = (int)coordinator.PidReferenceSource;
                // SetpointQuestionContentOnPropertyChanged is the handler for this reference
                // question.
                PidReferenceQuestionViewModel.PropertyChanged += SetpointQuestionContentOnPropertyChanged;
            }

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

            var pidOutputLimitQuestionContentModel = _contentService.PidOutputLimitingQuestion;
            PidOutputLimitingQuestionViewModel= _mapper.Map<IMultipleChoiceQuestionViewModel>(pidOutputLimitQuestionContentModel);
            if (PidOutputLimitingQuestionViewModel != null)
            {
                // Seeded before the handler is attached, so the initial value is not written back
                // to the coordinator.
                PidOutputLimitingQuestionViewModel.SelectedValue = coordinator.PidOutputLimitingRequired;
                PidOutputLimitingQuestionViewModel.PropertyChanged += PidOutputLimitingQuestionViewModelOnPropertyChanged;
            }
        }

        /// <summary>
        /// Maps coordinator property names onto page properties. PidReferenceSource refreshes
        /// PidReferenceContent because that getter picks its content model from the source.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(_coordinator.PidSetupApplicable)))
            {
                RaisePropertyChanged(nameof(PidSetupVisible));
            }

            if (Equals(e.PropertyName, nameof(_coordinator.PidReferenceSource)))
            {
                RaisePropertyChanged(nameof(PidReferenceContent));
            }

            if (Equals(e.PropertyName, nameof(_coordinator.DiffGainSetupApplicable)))
            {
                RaisePropertyChanged(nameof(DiffGainsContentVisible));
            }

            if (Equals(e.PropertyName, nameof(_coordinator.PidOutputLimitingSetupApplicable)))
            {
                RaisePropertyChanged(nameof(PidOutputLimitingContentVisible));
            }
        }

        /// <summary>
        /// Copies the output-limiting answer to the coordinator, which may then change
        /// PidOutputLimitingSetupApplicable.
        /// </summary>
        private void PidOutputLimitingQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(PidOutputLimitingQuestionViewModel.SelectedValue)))
            {
                _coordinator.PidOutputLimitingRequired = PidOutputLimitingQuestionViewModel.SelectedValue;
            }
        }

        /// <summary>
        /// Exposes the Title TitleContent ViewModel to the View.
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.TitleContent);
            }
        }

        /// <summary>
        /// Mirrors the coordinator flag, and the view refreshes it when PidSetupApplicable changes.
        /// </summary>
        public bool PidSetupVisible
        {
            get
            {
                return _coordinator.PidSetupApplicable;
            }
        }

        /// <summary>
        /// Exposes the PidSetupNotApplicable ViewModel to the View.
        /// </summary>
        public IParameterContentViewModel SetupNotApplicableContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.SetupNotApplicableContent);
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
        
        public IMultipleChoiceQuestionViewModel PidReferenceQuestionViewModel { get; }

        /// <summary>
        /// Turns the selected value back into the enum through its text form. A selection of 1
        /// becomes "1", and the numeric string parses to the PidReferenceType with underlying value
        /// 1. If the text does not parse, the coordinator is left unchanged.
        /// </summary>
        private void SetpointQuestionContentOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(PidReferenceQuestionViewModel.SelectedValue)))
            {
                if (System.Enum.TryParse(PidReferenceQuestionViewModel.SelectedValue.ToString(), out Enums.H300.PidReferenceType pidReferenceKind))
                {
                    _coordinator.PidReferenceSource = pidReferenceKind;
                }
            }
        }

        /// <summary>
        /// Chooses the content by the reference source: an underlying value of 0 selects the fixed
        /// reference content, and any other value selects the analog one.
        /// </summary>
        public IParameterContentViewModel PidReferenceContent
        {
            get
            {
                // The comparison is against the enum's zero value.
                return _coordinator.PidReferenceSource == 0 ? 
                    GetParameterContentViewModel(() => _contentService.PidReferenceFixedContent) :
                    GetParameterContentViewModel(() => _contentService.PidReferenceAnalogContent);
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

        /// <summary>
        /// Mirrors DiffGainSetupApplicable, and its change notification is forwarded in
        /// CoordinatorOnPropertyChanged.
        /// </summary>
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

        public IMultipleChoiceQuestionViewModel PidOutputLimitingQuestionViewModel { get; }

        /// <summary>
        /// Mirrors PidOutputLimitingSetupApplicable, and its change notification is forwarded in
        /// CoordinatorOnPropertyChanged.
        /// </summary>
        public bool PidOutputLimitingContentVisible
        {
            get
            {
                return _coordinator.PidOutputLimitingSetupApplicable;
            }
        }

        public IParameterContentViewModel PidOutputLimitingContentViewModel
        {
            get
            {
                return GetParameterContentViewModel(() => _contentService.PidOutputLimitingContent);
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


        /// <summary>
        /// The image view models are mapped on each read and are never re-raised.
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
        /// Invokes the delegate at call time so each getter maps the content service's current
        /// model.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(System.Func<IParameterContentModel> func)
        {
            var parameterContentModel = func();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }
    }
}
