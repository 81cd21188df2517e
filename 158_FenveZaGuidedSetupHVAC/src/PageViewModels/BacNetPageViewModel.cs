/*
 * Presents the BACnet page by using AutoMapper to turn content models from the content service
 * into view models, and by mirroring the setup coordinator's state. The constructor subscribes to
 * the coordinator and maps the user-parameters question. It seeds the question's answer from the
 * coordinator and only then listens to it, so later answers flow back to the coordinator.
 * Coordinator notifications are renamed to this page's property names, and each content property
 * re-reads the service and maps afresh on every get.
 */
using AutoMapper;
using FenveZa.GuidedSetup.HVAC.Coordinators;
using FenveZa.GuidedSetup.HVAC.Services.ContentService;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.HVAC.PageViewModels
{
    public class BacNetPageViewModel : PageViewModelBase
    {
        #region Private Fields

        private readonly IBacNetContentService _contentService;
        private readonly IBacNetSetupCoordinator _coordinator;
        private readonly IMapper _mapper;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BacNetPageViewModel"/> class.
        /// </summary>
        /// <param name="aggregateService">The page view model aggregate service.</param>
        /// <param name="contentService">The content service.</param>
        /// <param name="coordinator">The coordinator.</param>
        /// <param name="mapper">The mapper.</param>
        public BacNetPageViewModel(IPageViewModelAggregateService aggregateService,
            IBacNetContentService contentService,
            IBacNetSetupCoordinator coordinator,
            IMapper mapper) : base(aggregateService)
        {
            _contentService = contentService;
            _coordinator = coordinator;
            _mapper = mapper;

            // The handler only raises notifications on this instance, so subscribing before the
            // question is mapped does no harm.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

            var userBacNetParametersQuestion = _contentService.UserBacNetParametersQuestion;
            UserBacNetParametersQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(userBacNetParametersQuestion);
            // When the mapping yields null, the page has no question, and no answer is ever
            // written back to the coordinator.
            if (UserBacNetParametersQuestionViewModel != null)
            {
                // The answer is seeded before the handler is attached, so this first assignment is
                // not echoed back into the coordinator.
                UserBacNetParametersQuestionViewModel.SelectedValue = coordinator.BacNetUserParameterSetupRequired;
                UserBacNetParametersQuestionViewModel.PropertyChanged += UserBacNetParametersQuestionViewModelOnPropertyChanged;
            }
        }

        #endregion Public Constructors

        #region Private Methods

        private void UserBacNetParametersQuestionViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of the selected answer is copied; other property changes on the
            // question are ignored.
            if (Equals(e.PropertyName, nameof(IMultipleChoiceQuestionViewModel.SelectedValue)))
            {
                _coordinator.BacNetUserParameterSetupRequired = UserBacNetParametersQuestionViewModel.SelectedValue;
            }
        }

        private void CoordinatorOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The coordinator's BacNetSetupApplicable is exposed under the name
            // BacNetSetupVisible, so its notification must be raised under that name for bindings
            // to refresh.
            if (Equals(e.PropertyName, nameof(_coordinator.BacNetSetupApplicable)))
                RaisePropertyChanged(nameof(BacNetSetupVisible));

            if (Equals(e.PropertyName, nameof(_coordinator.BacNetUserParameterSetupApplicable)))
                RaisePropertyChanged(nameof(BacNetUserParameterSetupApplicable));
        }

        #endregion Private Methods

        #region Public Properties

        public bool BacNetSetupVisible => _coordinator.BacNetSetupApplicable;
        /// <summary>
        /// Each read calls the content service and maps a new view model; nothing is cached.
        /// </summary>
        public IParameterContentViewModel SetupNotApplicableContentViewModel => GetParameterContentViewModel(() => _contentService.SetupNotApplicableContent);

        public IParameterContentViewModel BacNetCommunicationsProtocolContentViewModel =>
            GetParameterContentViewModel(() => _contentService.BacNetCommunicationsProtocolContent);

        public IParameterContentViewModel BacNetUserParametersContentViewModel =>
            GetParameterContentViewModel(() => _contentService.BacNetUserParametersContent);

        /// <summary>
        /// The multiple choice view model of the user BACnet parameters question.
        /// Its selected value is kept in step with the coordinator's
        /// BacNetUserParameterSetupRequired, so that a change in the view updates the setup.
        /// <see cref="IMultipleChoiceQuestionViewModel"/>
        /// </summary>
        public IMultipleChoiceQuestionViewModel UserBacNetParametersQuestionViewModel { get; }

        public bool BacNetUserParameterSetupApplicable => _coordinator.BacNetUserParameterSetupApplicable;

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// The delegate defers the content-service read until this call, so the mapped view model
        /// reflects the service's content at the moment of the get.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(System.Func<IParameterContentModel> func)
        {
            var parameterContentModel = func.Invoke();

            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }

        #endregion Private Methods
    }
}
