/*
 * Drives a dry-well setup page. Content-service models are mapped into view models, and a yes/no
 * style question is tied to a setup coordinator. The constructor subscribes to both services, maps
 * the question, and seeds it from the coordinator before listening to it. Coordinator
 * notifications about the error message or applicability are turned into notifications for this
 * page's derived properties, and content-service notifications about the dry-well content cause it
 * to be re-mapped.
 */
using AutoMapper;
using RENLEZA.Aoi.Coordinators.F600;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Services.ContentService.F600;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;
using System;
using System.ComponentModel;
using RENLEZA.Aoi.Services.AggregateService;

namespace RENLEZA.Aoi.PageViewModels.F600
{
    public sealed class DryWellPageViewModel : PageViewModelBase
    {
        private readonly IDryWellSetupContentService _contentService;
        private readonly IDryWellSetupCoordinator _coordinator;
        private readonly IMapper _mapper;

        public DryWellPageViewModel(IPageViewModelAggregateService aggregateService,
                                    IDryWellSetupContentService contentService,
                                    IDryWellSetupCoordinator coordinator,
                                    IMapper mapper)
            : base(aggregateService)
        {
            _contentService = contentService;
            _coordinator = coordinator;
            _mapper = mapper;

            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;

            IMultipleChoiceQuestionModel dryWellRequiredQuestion = _contentService.DryWellRequiredQuestion;
            DryWellRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(dryWellRequiredQuestion);
            // The mapped question may be null. In that case no seeding or handler wiring takes
            // place.
            if (DryWellRequiredQuestionViewModel != null)
            {
                // Seeded before the handler is attached, so the coordinator's own value is not
                // echoed back to it.
                DryWellRequiredQuestionViewModel.SelectedValue = coordinator.IsDryWellDetectionRequired;
                DryWellRequiredQuestionViewModel.PropertyChanged += DryWellRequiredQuestionOnPropertyChanged;
            }
        }

        public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() => _contentService.TitleContent);

        /// <summary>
        /// A null or empty message both give false. For example, "" gives false, and any non-empty
        /// text gives true.
        /// </summary>
        public bool HasSetupErrorMessage => !string.IsNullOrEmpty(_coordinator.SetupErrorMessage);

        public string SetupErrorMessage => _coordinator.SetupErrorMessage;

        public IMultipleChoiceQuestionViewModel DryWellRequiredQuestionViewModel { get; }

        public bool DryWellSetupVisible => _coordinator.DryWellConfigurationApplicable;

        public IParameterContentViewModel DryWellContentViewModel => GetParameterContentViewModel(() => _contentService.DryWellContent);

        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            IParameterContentModel parameterContentModel = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }

        /// <summary>
        /// Only a change to SelectedValue is copied to the coordinator. Other question property
        /// changes are ignored.
        /// </summary>
        private void DryWellRequiredQuestionOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "SelectedValue"))
            {
                _coordinator.IsDryWellDetectionRequired = DryWellRequiredQuestionViewModel.SelectedValue;
            }
        }

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both page properties are derived from the coordinator's message, so a single change
            // raises notifications for both.
            if (Equals(e.PropertyName, "SetupErrorMessage"))
            {
                RaisePropertyChanged(nameof(HasSetupErrorMessage));
                RaisePropertyChanged(nameof(SetupErrorMessage));
            }

            if (Equals(e.PropertyName, "DryWellConfigurationApplicable"))
            {
                RaisePropertyChanged(nameof(DryWellSetupVisible));
            }
        }

        /// <summary>
        /// The content is mapped again on the next read, so this notification is what makes the
        /// view pick up the new dry-well content.
        /// </summary>
        private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "DryWellContent"))
            {
                RaisePropertyChanged(nameof(DryWellContentViewModel));
            }
        }
    }
}
