/*
 * Drives a fire-mode setup page. Title, parameter and IO content from the content service are
 * mapped into view models, and a fire-mode question is tied to a coordinator. Only the coordinator
 * is subscribed to. Its applicability flag is forwarded so the content section's visibility is
 * re-read. The question is seeded from the coordinator, and later SelectedValue changes are
 * written back to it.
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
    public class FireModePageViewModel : PageViewModelBase
    {
        private readonly IFireModeContentService _contentService;
        private readonly IMapper _mapper;
        private readonly IFireModeCoordinator _coordinator;

        public FireModePageViewModel(IPageViewModelAggregateService aggregateService,
                                     IFireModeContentService contentService,
                                     IMapper mapper,
                                     IFireModeCoordinator coordinator)
            : base(aggregateService)
        {
            _contentService = contentService;
            _mapper = mapper;
            _coordinator = coordinator;

            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

            IMultipleChoiceQuestionModel fireModeQuestion = _contentService.FireModeQuestion;
            FireModeQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(fireModeQuestion);
            // A null mapping leaves the question unwired, and then no answers reach the
            // coordinator.
            if (FireModeQuestionViewModel != null)
            {
                // Seeded before the handler is attached, so the initial value does not loop back
                // to the coordinator.
                FireModeQuestionViewModel.SelectedValue = _coordinator.FireModeRequired;
                FireModeQuestionViewModel.PropertyChanged += FireModeQuestionViewModelOnPropertyChanged;
            }
        }

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // FireModeContentVisible is derived from this flag, so the page re-raises it under its
            // own name.
            if (Equals(e.PropertyName, "FireModeSetupApplicable"))
            {
                RaisePropertyChanged(nameof(FireModeContentVisible));
            }
        }

        private void FireModeQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only SelectedValue changes are forwarded. Other question notifications are ignored.
            if (Equals(e.PropertyName, "SelectedValue"))
            {
                _coordinator.FireModeRequired = FireModeQuestionViewModel.SelectedValue;
            }
        }

        public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() => _contentService.TitleContent);

        public IMultipleChoiceQuestionViewModel FireModeQuestionViewModel { get; }

        public bool FireModeContentVisible => _coordinator.FireModeSetupApplicable;

        public IParameterContentViewModel FireModeContentViewModel => GetParameterContentViewModel(() => _contentService.FireModeContent);

        public IIoParameterContentViewModel FireModeIoContentViewModel => GetIoParameterContentViewModel(() => _contentService.FireModeIoContent);

        /// <summary>
        /// Reads the content through the delegate at call time and maps it into a new parameter
        /// view model.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            IParameterContentModel parameterContentModel = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }

        /// <summary>
        /// Same pattern as the parameter helper, but for IO parameter content, which maps to its
        /// own view-model type.
        /// </summary>
        private IIoParameterContentViewModel GetIoParameterContentViewModel(Func<IIoParameterContentModel> func)
        {
            IIoParameterContentModel ioParameterContentModel = func.Invoke();
            return _mapper.Map<IIoParameterContentViewModel>(ioParameterContentModel);
        }
    }
}
