/*
 * Backs the PID setup page with four multiple-choice questions: reference source, differential
 * gain, error response inversion and output limiting. Each question is mapped from the content
 * service, seeded from the matching coordinator value, and writes the user's answer back to the
 * coordinator. Coordinator change notifications for four properties are relayed as refreshes of
 * page visibility flags or of PidReferenceContent. PidReferenceContent shows the fixed reference
 * content only when the source is FixedReference and the analog content for any other source.
 * Parameter and image content is fetched and mapped again on every read.
 */
using System;
using System.ComponentModel;
using AutoMapper;
using FenveZa.GuidedSetup.HVAC.Coordinators;
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.HVAC.Services.ContentService.Pid;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Content;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.HVAC.PageViewModels
{
    public sealed class PidPageViewModel : PageViewModelBase
    {
        #region Member variables

        private readonly IPidSetupCoordinator _coordinator;
        private readonly IPidSetupContentService _contentService;
        private readonly IMapper _mapper;

        #endregion

        #region Constructor

        public PidPageViewModel(IPageViewModelAggregateService aggregateService,
                                IPidSetupCoordinator coordinator,
                                IPidSetupContentService contentService,
                                IMapper mapper)
            : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _mapper = mapper;
            // The subscription is made before the questions are built, so coordinator changes are
            // relayed from the start.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

            var pidReferenceQuestion = _contentService.PidReferenceQuestion;
            PidReferenceQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(pidReferenceQuestion);
            if (PidReferenceQuestionViewModel != null)
            {
                PidReferenceQuestionViewModel.SelectedValue = (int)coordinator.PidReferenceSource; // needs to be an int to be compared
                // The handler is attached only after seeding, so the coordinator's own value is
                // not written back to it. The same seed-then-subscribe order holds for the three
                // other questions.
                PidReferenceQuestionViewModel.PropertyChanged += SetpointQuestionContentOnPropertyChanged;
            }

            var differentialGainRequiredQuestion = _contentService.DifferentialGainRequiredQuestion;
            DiffGainsQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(differentialGainRequiredQuestion);
            if (DiffGainsQuestionViewModel != null)
            {
                // The differential gain answer is seeded without a cast, unlike the reference
                // source, so it is stored in the same form the coordinator uses.
                DiffGainsQuestionViewModel.SelectedValue = coordinator.IsDifferentialGainRequired;
                DiffGainsQuestionViewModel.PropertyChanged += DifferentialGainsViewModelOnPropertyChanged;
            }

            var errorResponseInvertedQuestion = _contentService.PidErrorResponseInvertedQuestion;
            ErrorResponseInvertedQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(errorResponseInvertedQuestion);
            if (ErrorResponseInvertedQuestionViewModel != null)
            {
                ErrorResponseInvertedQuestionViewModel.SelectedValue = coordinator.PidErrorResponseInverted;
                ErrorResponseInvertedQuestionViewModel.PropertyChanged += ErrorResponseViewModelOnPropertyChanged;
            }

            var pidOutputLimitingQuestion = _contentService.PidOutputLimitingQuestion;
            PidOutputLimitingQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(pidOutputLimitingQuestion);
            if (PidOutputLimitingQuestionViewModel != null)
            {
                PidOutputLimitingQuestionViewModel.SelectedValue = coordinator.PidOutputLimitingRequired;
                PidOutputLimitingQuestionViewModel.PropertyChanged += PidOutputLimitingQuestionViewModelOnPropertyChanged;
            }
        }

        #endregion

        #region Event / delegate handling

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each coordinator property maps to one page property. Changing PidReferenceSource
            // swaps which content block PidReferenceContent returns.
            if (e.PropertyName.Equals(nameof(IPidSetupCoordinator.PidSetupApplicable)))
            {
                RaisePropertyChanged(nameof(PidSetupVisible));
            }

            if (e.PropertyName.Equals(nameof(IPidSetupCoordinator.PidReferenceSource)))
            {
                RaisePropertyChanged(nameof(PidReferenceContent));
            }

            // A differential gain answer reaches the coordinator through
            // DifferentialGainsViewModelOnPropertyChanged. If the coordinator then changes
            // DiffGainSetupApplicable, the gain content visibility refreshes here.
            if (e.PropertyName.Equals(nameof(IPidSetupCoordinator.DiffGainSetupApplicable)))
            {
                RaisePropertyChanged(nameof(DiffGainsContentVisible));
            }

            if (e.PropertyName.Equals(nameof(IPidSetupCoordinator.PidOutputLimitingSetupApplicable)))
            {
                RaisePropertyChanged(nameof(PidOutputLimitingContentVisible));
            }
        }

        private void PidOutputLimitingQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only answer changes are relayed. Other property notifications from the question are
            // ignored.
            if (e.PropertyName.Equals(nameof(PidOutputLimitingQuestionViewModel.SelectedValue)))
            {
                _coordinator.PidOutputLimitingRequired = PidOutputLimitingQuestionViewModel.SelectedValue;
            }
        }
        #endregion
        
        #region Public binding properties

        public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() =>  _contentService.TitleContent);
        
        /// <summary>
        /// When this is false, SetupNotApplicableContentViewModel is the content meant for display
        /// instead.
        /// </summary>
        public bool PidSetupVisible => _coordinator.PidSetupApplicable;

        public IParameterContentViewModel SetupNotApplicableContentViewModel => GetParameterContentViewModel(() => _contentService.SetupNotApplicableContent);

        /// <summary>
        /// The feedback content has no visibility flag of its own on this page.
        /// </summary>
        public IParameterContentViewModel PidFeedbackContentViewModel => GetParameterContentViewModel(() =>_contentService.PidFeedback);

        public IMultipleChoiceQuestionViewModel PidReferenceQuestionViewModel { get; }

        /// <summary>
        /// Handles the PID reference question, whose answer is an integer seeded from the enum in
        /// the constructor.
        /// </summary>
        private void SetpointQuestionContentOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The answer is parsed back through its string. For example, a selected value of 2
            // becomes "2" and parses to the PidReferenceType member with value 2. If parsing
            // fails, PidReferenceSource is left untouched.
            if (e.PropertyName.Equals(nameof(PidReferenceQuestionViewModel.SelectedValue)) &&
                Enum.TryParse(PidReferenceQuestionViewModel.SelectedValue.ToString(), out PidReferenceType referenceValue))
            {
                // Setting the source can make the coordinator raise PidReferenceSource, which
                // re-announces PidReferenceContent so the page switches between analog and fixed
                // reference content.
                _coordinator.PidReferenceSource = referenceValue;
            }
        }

        /* PID REFERENCE */
        public IParameterContentViewModel PidReferenceContent => _coordinator.PidReferenceSource != PidReferenceType.FixedReference ?
                                                                         GetParameterContentViewModel(() => _contentService.PidReferenceAnalogContent) :
                                                                         GetParameterContentViewModel(() => _contentService.PidReferenceFixedContent);


        public IMultipleChoiceQuestionViewModel DiffGainsQuestionViewModel { get; }

        /// <summary>
        /// The proportional and integral gain content has no visibility flag, so it stays bound
        /// whatever the differential gain answer is.
        /// </summary>
        public IParameterContentViewModel PropIntGainContent => GetParameterContentViewModel(() => _contentService.PropIntGainContent);

        /// <summary>
        /// Shows or hides DiffGainsContent, driven by the coordinator and not directly by the
        /// question's answer.
        /// </summary>
        public bool DiffGainsContentVisible => _coordinator.DiffGainSetupApplicable;

        public IParameterContentViewModel DiffGainsContent => GetParameterContentViewModel(() => _contentService.DiffGainContent);

        private void DifferentialGainsViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(DiffGainsQuestionViewModel.SelectedValue)))
            {
                // Copies the answer into IsDifferentialGainRequired. Any resulting visibility
                // change comes back through CoordinatorOnPropertyChanged.
                _coordinator.IsDifferentialGainRequired = DiffGainsQuestionViewModel.SelectedValue;
            }
        }
        
        public IMultipleChoiceQuestionViewModel PidOutputLimitingQuestionViewModel { get; }

        /// <summary>
        /// Raised by CoordinatorOnPropertyChanged when PidOutputLimitingSetupApplicable changes.
        /// </summary>
        public bool PidOutputLimitingContentVisible => _coordinator.PidOutputLimitingSetupApplicable;

        public IParameterContentViewModel PidOutputLimitingContentViewModel => GetParameterContentViewModel(() => _contentService.PidOutputLimitingContent);
        
        /// <summary>
        /// No visibility flag depends on this question's answer. Its answer only updates the
        /// coordinator's PidErrorResponseInverted.
        /// </summary>
        public IMultipleChoiceQuestionViewModel ErrorResponseInvertedQuestionViewModel { get; }

        private void ErrorResponseViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(ErrorResponseInvertedQuestionViewModel.SelectedValue)))
            {
                // The answer is written straight to the coordinator with no conversion, matching
                // how it was seeded.
                _coordinator.PidErrorResponseInverted = ErrorResponseInvertedQuestionViewModel.SelectedValue;
            }
        }

        /// <summary>
        /// Maps the normal error response image into a new image view model on each read, without
        /// the shared helper because the helper only handles parameter content.
        /// </summary>
        public IImageContentViewModel NormalResponseImageContentViewModel
        {
            get
            {
                var model = _contentService.ErrorResponseNormalImage;
                var viewModel = _mapper.Map<IImageContentViewModel>(model);
            
                return viewModel;
            }
        }

        /// <summary>
        /// Counterpart of NormalResponseImageContentViewModel for the inverted error response
        /// image.
        /// </summary>
        public IImageContentViewModel InverseResponseImageContentViewModel
        {
            get
            {
                var model = _contentService.ErrorResponseInvertedImage;
                var viewModel = _mapper.Map<IImageContentViewModel>(model);
            
                return viewModel;
            }
        }
        
        #endregion

        #region Private access methods

        /// <summary>
        /// The delegate defers the content service read to the moment a getter runs, so
        /// re-announced properties return the current model.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var model = func.Invoke();
            var viewModel = _mapper.Map<IParameterContentViewModel>(model);
            
            return viewModel;
        }

        #endregion
    }
}
