/*
 * Backs the fire mode page by keeping one multiple-choice question and the fire mode coordinator
 * in step in both directions. The constructor builds the question view model from the content
 * service's model through AutoMapper and seeds its answer from the coordinator's FireModeRequired.
 * A change the user makes to the answer is written back to the coordinator. A change to the
 * coordinator's FireModeSetupApplicable comes back as a change notification for
 * FireModeContentVisible. The content properties cache nothing: each read fetches the model again
 * and maps it into a new view model.
 */
using System;
using System.ComponentModel;
using AutoMapper;
using FenveZa.GuidedSetup.HVAC.Coordinators;
using FenveZa.GuidedSetup.HVAC.Services.ContentService;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Content;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.HVAC.PageViewModels
{
    public class FireModePageViewModel : PageViewModelBase
    {
        #region Member variables

        private readonly IFireModeContentService _contentService;
        private readonly IMapper _mapper;
        private readonly IFireModeCoordinator _coordinator;

        #endregion

        #region Constructor

        public FireModePageViewModel(IPageViewModelAggregateService aggregateService, 
                                     IFireModeContentService contentService,
                                     IMapper mapper,
                                     IFireModeCoordinator coordinator)
            : base(aggregateService)
        {
            _contentService = contentService;
            _mapper = mapper;
            _coordinator = coordinator;
            // The coordinator subscription is made first so that visibility changes are relayed as
            // soon as the page exists, whatever happens with the question below.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

            var fireModeQuestion = _contentService.FireModeQuestion;
            FireModeQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(fireModeQuestion);
            // When the mapping yields no question, the property stays null and no answer sync is
            // set up, so the coordinator is never written from this page.
            if (FireModeQuestionViewModel != null)
            {
                // The answer is seeded before the handler is attached. Loading the coordinator's
                // current value therefore does not come straight back as a write to
                // FireModeRequired.
                FireModeQuestionViewModel.SelectedValue = _coordinator.FireModeRequired;
                FireModeQuestionViewModel.PropertyChanged += FireModeQuestionViewModelOnPropertyChanged;
            }
        }

        #endregion

        #region Event / delegate handling

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only FireModeSetupApplicable matters here. Every other coordinator property change
            // is ignored.
            if (e.PropertyName.Equals(nameof(IFireModeCoordinator.FireModeSetupApplicable)))
            {
                RaisePropertyChanged(nameof(FireModeContentVisible));
            }
        }

        /// <summary>
        /// When <see cref="IFireModeCoordinator.FireModeRequired"/> changes in the UI then this event method will update the coordinator property.
        /// </summary>
        private void FireModeQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes on the question, which is bound to the UI, are ignored; only
            // a new answer is relayed.
            if (e.PropertyName.Equals(nameof(FireModeQuestionViewModel.SelectedValue)))
            {
                // If the coordinator reacts by changing FireModeSetupApplicable,
                // CoordinatorOnPropertyChanged then refreshes FireModeContentVisible, which closes
                // the loop from the answer to the page layout.
                _coordinator.FireModeRequired = FireModeQuestionViewModel.SelectedValue;
            }
        }

        #endregion
        
        #region Public binding properties

        /// <summary>
        /// Evaluated on every read. The content service is queried and the result mapped anew each
        /// time the binding reads this property.
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() => _contentService.TitleContent);

        public IMultipleChoiceQuestionViewModel FireModeQuestionViewModel { get; }

        /* The content following the question is set visible via the coordinator */
        public bool FireModeContentVisible => _coordinator.FireModeSetupApplicable;
        
        /// <summary>
        /// The content is shown or hidden through FireModeContentVisible, but it is built the same
        /// way regardless.
        /// </summary>
        public IParameterContentViewModel FireModeContentViewModel => GetParameterContentViewModel(() => _contentService.FireModeContent);
        /// <summary>
        /// This uses the IO variant of the mapping, so the result is an
        /// IIoParameterContentViewModel and not a plain parameter content view model.
        /// </summary>
        public IIoParameterContentViewModel FireModeIoContentViewModel => GetIoParameterContentViewModel(() => _contentService.FireModeIoContent);


        #endregion

        #region Private access methods

        /// <summary>
        /// The delegate defers the content service read to call time, so each binding read sees the
        /// service's current model.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<FenveZa.GuidedSetup.Shared.Models.Content.IParameterContentModel> func)
        {
            var model = func.Invoke();
            var viewModel = _mapper.Map<IParameterContentViewModel>(model);
            
            return viewModel;
        }

        /// <summary>
        /// Mirrors GetParameterContentViewModel but maps IO parameter models to the IO view model
        /// interface.
        /// </summary>
        private IIoParameterContentViewModel GetIoParameterContentViewModel(Func<FenveZa.GuidedSetup.Shared.Models.Content.IIoParameterContentModel> func)
        {
            var model = func.Invoke();
            var viewModel = _mapper.Map<IIoParameterContentViewModel>(model);
            
            return viewModel;
        }

        #endregion
    }
}
