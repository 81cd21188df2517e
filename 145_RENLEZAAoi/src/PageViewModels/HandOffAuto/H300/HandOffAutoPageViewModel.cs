/*
 * Backs a hand-off-auto setup page. It maps content-service models into view models and ties an
 * auto-reference question to a coordinator that holds an enum choice. The question's selection is
 * stored as an integer. It is cast from the coordinator's enum when seeded and parsed back into
 * the enum when the user changes it. The coordinator's two "required" flags drive three visibility
 * properties, and the third is true only when both flags are off. The content service's
 * closed-loop BACnet content is re-announced when it changes.
 */
using AutoMapper;
using RENLEZA.Aoi.Coordinators.HandOffAuto.H300;
using RENLEZA.Aoi.Enums.H300;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.ContentService.HandOffAuto.H300;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;
using System;
using System.ComponentModel;

namespace RENLEZA.Aoi.PageViewModels.HandOffAuto.H300
{
    public sealed class HandOffAutoPageViewModel : PageViewModelBase
    {
        private readonly IHandOffAutoSetupCoordinator _coordinator;
        private readonly IHandOffAutoSetupContentService _contentService;
        private readonly IMapper _mapper;

        public HandOffAutoPageViewModel(IPageViewModelAggregateService aggregateService,
                                        IHandOffAutoSetupCoordinator coordinator,
                                        IHandOffAutoSetupContentService contentService,
                                        IMapper mapper)
            : base(aggregateService)
        {
            _coordinator = coordinator;
            _contentService = contentService;
            _mapper = mapper;

            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;

            IMultipleChoiceQuestionModel autoReferenceSelectionQuestion = _contentService.AutoReferenceSelectionQuestion;
            AutoReferenceSelectionQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(autoReferenceSelectionQuestion);
            // A null mapping leaves the question unwired, so neither seeding nor write-back takes
            // place.
            if (AutoReferenceSelectionQuestionViewModel != null)
            {
                // The enum is cast to its underlying integer to match the question's selection
                // value. This runs before the handler is attached, so seeding does not write back.
                AutoReferenceSelectionQuestionViewModel.SelectedValue = (int)coordinator.SelectedAutoReference;
                AutoReferenceSelectionQuestionViewModel.PropertyChanged += AutoReferenceSelectionQuestionViewModelOnPropertyChanged;
            }
        }

        private void AutoReferenceSelectionQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "SelectedValue"))
            {
                // The selection is turned into text and parsed as the enum. For example, a
                // selection of 2 becomes "2" and parses to the enum member with underlying value
                // 2. If parsing fails, the coordinator keeps its previous choice.
                if (Enum.TryParse(AutoReferenceSelectionQuestionViewModel.SelectedValue.ToString(), out AutoModeReferenceType value))
                {
                    _coordinator.SelectedAutoReference = value;
                }
            }
        }

        public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() => _contentService.TitleContent);

        public IMultipleChoiceQuestionViewModel AutoReferenceSelectionQuestionViewModel { get; }

        public bool AnalogInputSetupVisible => _coordinator.AnalogInputSetupRequired;

        public bool FixedReferenceSetupVisible => _coordinator.FixedReferenceSetupRequired;

        /// <summary>
        /// True only when both flags are false. For example, analog false and fixed false give
        /// true, and if either flag is true the result is false.
        /// </summary>
        public bool ClosedLoopBACnetSetupVisible => !_coordinator.AnalogInputSetupRequired && !_coordinator.FixedReferenceSetupRequired;

        public IParameterContentViewModel AnalogInputSetupContentViewModel => GetParameterContentViewModel(() => _contentService.AnalogInputSetupContent);

        public IParameterContentViewModel FixedReferenceSetupContentViewModel => GetParameterContentViewModel(() => _contentService.FixedReferenceSetupContent);
        public IParameterContentViewModel ClosedLoopBACnetSetupContentViewModel => GetParameterContentViewModel(() => _contentService.ClosedLoopBACnetSetupContent);

        public IParameterContentViewModel AccelerationAndDecelerationContentViewModel => GetParameterContentViewModel(() => _contentService.AccelerationAndDecelerationSetupContent);

        /// <summary>
        /// The delegate is invoked when the getter runs, so each read maps the service's current
        /// content into a new view model.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            IParameterContentModel parameterContentModel = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // ClosedLoopBACnetSetupVisible depends on both coordinator flags, so it is re-raised
            // whichever flag changes.
            if (Equals(e.PropertyName, "AnalogInputSetupRequired"))
            {
                RaisePropertyChanged(nameof(AnalogInputSetupVisible));
                RaisePropertyChanged(nameof(ClosedLoopBACnetSetupVisible));
            }

            if (Equals(e.PropertyName, "FixedReferenceSetupRequired"))
            {
                RaisePropertyChanged(nameof(FixedReferenceSetupVisible));
                RaisePropertyChanged(nameof(ClosedLoopBACnetSetupVisible));
            }
        }

        private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only this content is re-announced. The other content view models are mapped again
            // only when the view reads them.
            if (Equals(e.PropertyName, "ClosedLoopBACnetSetupContent"))
            {
                RaisePropertyChanged(nameof(ClosedLoopBACnetSetupContentViewModel));
            }
        }
    }
}
