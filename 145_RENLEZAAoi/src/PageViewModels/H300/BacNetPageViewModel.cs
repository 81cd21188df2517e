/*
 * Backs a BACnet setup page. It maps content-service models into view models and ties a
 * user-parameters question to a setup coordinator. Only the coordinator is subscribed to, so
 * content view models change on screen only when the view reads them again for some other reason.
 * The question is seeded from the coordinator, then its SelectedValue changes are written back.
 * Coordinator applicability flags are forwarded as page notifications so the visibility properties
 * are re-read.
 */
using AutoMapper;
using RENLEZA.Aoi.Coordinators.H300;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.ContentService.H300;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;
using System;
using System.ComponentModel;

namespace RENLEZA.Aoi.PageViewModels.H300
{
    public class BacNetPageViewModel : PageViewModelBase
    {
        private readonly IBacNetContentService _contentService;
        private readonly IBacNetSetupCoordinator _coordinator;
        private readonly IMapper _mapper;

        public BacNetPageViewModel(IPageViewModelAggregateService aggregateService,
                                   IBacNetContentService contentService,
                                   IBacNetSetupCoordinator coordinator,
                                   IMapper mapper)
            : base(aggregateService)
        {
            _contentService = contentService;
            _coordinator = coordinator;
            _mapper = mapper;

            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

            IMultipleChoiceQuestionModel userBacNetParametersQuestion = _contentService.UserBacNetParametersQuestion;
            UserBacNetParametersQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(userBacNetParametersQuestion);
            // The mapped question may be null. The null check then skips seeding and handler
            // wiring.
            if (UserBacNetParametersQuestionViewModel != null)
            {
                // Assigned before the handler is attached, so the starting value is not sent back
                // to the coordinator.
                UserBacNetParametersQuestionViewModel.SelectedValue = coordinator.BacNetUserParameterSetupRequired;
                UserBacNetParametersQuestionViewModel.PropertyChanged += UserBacNetParametersQuestionViewModelOnPropertyChanged;
            }
        }

        private void UserBacNetParametersQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, "SelectedValue"))
            {
                // Copies the user's answer into the coordinator, which owns whether user parameter
                // setup is required.
                _coordinator.BacNetUserParameterSetupRequired = UserBacNetParametersQuestionViewModel.SelectedValue;
            }
        }

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // These notifications use string names instead of nameof, so a rename of a page
            // property must be matched here by hand, or no binding will react.
            if (Equals(e.PropertyName, "BacNetSetupApplicable"))
            {
                RaisePropertyChanged("BacNetSetupVisible");
            }

            if (Equals(e.PropertyName, "BacNetUserParameterSetupApplicable"))
            {
                // The coordinator flag and the page property share a name, so the notification is
                // forwarded unchanged.
                RaisePropertyChanged("BacNetUserParameterSetupApplicable");
            }
        }

        /// <summary>
        /// Derived directly from the coordinator on each read and re-announced by the coordinator
        /// handler above.
        /// </summary>
        public bool BacNetSetupVisible => _coordinator.BacNetSetupApplicable;

        public IParameterContentViewModel SetupNotApplicableContentViewModel => GetParameterContentViewModel(() => _contentService.SetupNotApplicableContent);

        public IParameterContentViewModel BacNetCommunicationsProtocolContentViewModel => GetParameterContentViewModel(() => _contentService.BacNetCommunicationsProtocolContent);

        public IParameterContentViewModel BacNetUserParametersContentViewModel => GetParameterContentViewModel(() => _contentService.BacNetUserParametersContent);

        public IMultipleChoiceQuestionViewModel UserBacNetParametersQuestionViewModel { get; }

        public bool BacNetUserParameterSetupApplicable => _coordinator.BacNetUserParameterSetupApplicable;

        /// <summary>
        /// Each getter passes a delegate so the service is read only when the view asks, and each
        /// result is a newly mapped view model.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            IParameterContentModel parameterContentModel = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }
    }
}
