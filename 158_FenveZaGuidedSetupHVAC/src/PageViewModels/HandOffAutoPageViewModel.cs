/*
 * Backs the hand-off-auto setup page by tying an auto reference question to the coordinator's
 * SelectedAutoReference and turning the coordinator's setup flags into section visibility. The
 * constructor maps the question from the content service, seeds its answer from the coordinator as
 * the enum's integer value, and then listens for answer changes, which it parses back into
 * AutoModeReferenceType. The coordinator's AnalogInputSetupRequired and
 * FixedReferenceSetupRequired drive three visibility flags. The closed loop BACnet section is the
 * fallback shown only when neither of the other two is required. A change to the content service's
 * ClosedLoopBACnetSetupContent is re-announced as well, so that section's content can be swapped
 * while the page is open.
 */
using System;
using System.ComponentModel;
using AutoMapper;
using FenveZa.GuidedSetup.HVAC.Coordinators.HandOffAuto;
using FenveZa.GuidedSetup.HVAC.Enums;
using FenveZa.GuidedSetup.HVAC.Services.ContentService;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.HVAC.PageViewModels
{
    public sealed class HandOffAutoPageViewModel : PageViewModelBase
    {
        #region Member variables

        private readonly IHandOffAutoSetupCoordinator _coordinator;
        private readonly IHandOffAutoSetupContentService _contentService;
        private readonly IMapper _mapper;

        #endregion

        #region Constructor

        public HandOffAutoPageViewModel
        (
            IPageViewModelAggregateService aggregateService,
            IHandOffAutoSetupCoordinator coordinator,
            IHandOffAutoSetupContentService contentService,
            IMapper mapper
        )
            : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _mapper = mapper;

            // Both subscriptions are needed because visibility comes from the coordinator while
            // one content block can change in the content service. The content service must
            // implement INotifyPropertyChanged, or the explicit cast on the next line throws
            // InvalidCastException.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
            ((INotifyPropertyChanged)_contentService).PropertyChanged += ContentServiceOnPropertyChanged;

            var autoReferenceSelectionQuestion = _contentService.AutoReferenceSelectionQuestion;
            AutoReferenceSelectionQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(autoReferenceSelectionQuestion);
            if (AutoReferenceSelectionQuestionViewModel != null)
            {
                // The enum is cast to its underlying integer, so the question's selected value
                // holds a number. For example, a reference whose enum value is 1 selects the
                // choice whose value is 1.
                AutoReferenceSelectionQuestionViewModel.SelectedValue = (int)coordinator.SelectedAutoReference;
                AutoReferenceSelectionQuestionViewModel.PropertyChanged += AutoReferenceSelectionQuestionViewModelOnPropertyChanged;
            }
        }

        #endregion

        #region Event handlers

        private void AutoReferenceSelectionQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The answer is turned back into the enum through its string form. A selected value of
            // 1 becomes "1", which Enum.TryParse reads as the member with value 1. When parsing
            // fails, the coordinator is left unchanged.
            if (e.PropertyName.Equals(nameof(AutoReferenceSelectionQuestionViewModel.SelectedValue)) &&
                Enum.TryParse(AutoReferenceSelectionQuestionViewModel.SelectedValue.ToString(), out AutoModeReferenceType referenceValue))
            {
                _coordinator.SelectedAutoReference = referenceValue;
            }
        }

        #endregion
        
        #region Public binding properties

        public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() => _contentService.TitleContent);

        public IMultipleChoiceQuestionViewModel AutoReferenceSelectionQuestionViewModel { get; }

        public bool AnalogInputSetupVisible => _coordinator.AnalogInputSetupRequired;
        
        public bool FixedReferenceSetupVisible => _coordinator.FixedReferenceSetupRequired;
        
        /// <summary>
        /// This flag is derived from both coordinator flags. Both false gives true; if either is
        /// true the result is false. That is why both handlers below also refresh this property.
        /// </summary>
        public bool ClosedLoopBACnetSetupVisible => !_coordinator.AnalogInputSetupRequired && !_coordinator.FixedReferenceSetupRequired;

        /// <summary>
        /// Like the other content properties, this fetches and maps afresh on every read, and it
        /// carries no visibility logic of its own.
        /// </summary>
        public IParameterContentViewModel AnalogInputSetupContentViewModel => GetParameterContentViewModel(() => _contentService.AnalogInputSetupContent);

        public IParameterContentViewModel FixedReferenceSetupContentViewModel => GetParameterContentViewModel(() => _contentService.FixedReferenceSetupContent);

        public IParameterContentViewModel ClosedLoopBACnetSetupContentViewModel => GetParameterContentViewModel(() => _contentService.ClosedLoopBACnetSetupContent);

        /// <summary>
        /// There is no visibility flag for this content, so the acceleration and deceleration block
        /// is bound regardless of the chosen reference.
        /// </summary>
        public IParameterContentViewModel AccelerationAndDecelerationContentViewModel => GetParameterContentViewModel(() => _contentService.AccelerationAndDecelerationSetupContent);

        #endregion

        #region Private access methods

        /// <summary>
        /// The delegate defers the content service read until the property getter runs, so a
        /// re-announced property always yields the service's current model.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var model = func.Invoke();
            var viewModel = _mapper.Map<IParameterContentViewModel>(model);

            return viewModel;
        }

        #endregion
        
        #region Event /delegate handling

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each required flag drives its own section and also the derived closed loop BACnet
            // flag. Both must be raised, or the fallback section would keep a stale visibility.
            if (e.PropertyName.Equals(nameof(IHandOffAutoSetupCoordinator.AnalogInputSetupRequired)))
            {
                RaisePropertyChanged(nameof(AnalogInputSetupVisible));
                RaisePropertyChanged(nameof(ClosedLoopBACnetSetupVisible));
            }

            if (e.PropertyName.Equals(nameof(IHandOffAutoSetupCoordinator.FixedReferenceSetupRequired)))
            {
                RaisePropertyChanged(nameof(FixedReferenceSetupVisible));
                RaisePropertyChanged(nameof(ClosedLoopBACnetSetupVisible));
            }
        }

        private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the closed loop BACnet content is re-announced. Changes to the other content
            // properties on the service are not relayed to the page.
            if (e.PropertyName.Equals(nameof(IHandOffAutoSetupContentService.ClosedLoopBACnetSetupContent)))
            {
                RaisePropertyChanged(nameof(ClosedLoopBACnetSetupContentViewModel));
            }
        }
        
        #endregion
    }
}
