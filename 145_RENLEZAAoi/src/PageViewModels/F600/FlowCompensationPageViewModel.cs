/*
 * Backs a flow-compensation setup page. It maps title, pump-count, image and diagram content from
 * the content service into view models, and ties a "required" question to a coordinator. The
 * constructor subscribes to the coordinator and the content service, maps the question, and seeds
 * its selection before attaching the question handler. Changes to the question's selection flow to
 * the coordinator. The coordinator's applicability flag and the service's pump-count content are
 * forwarded as page notifications so the view re-reads the matching properties.
 */
using AutoMapper;
using RENLEZA.Aoi.Coordinators.F600;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.ContentService.F600;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;
using System;
using System.ComponentModel;

namespace RENLEZA.Aoi.PageViewModels.F600
{
    public sealed class FlowCompensationPageViewModel : PageViewModelBase
    {
        private readonly IFlowCompensationContentService _contentService;
        private readonly IFlowCompensationCoordinator _coordinator;
        private readonly IMapper _mapper;

        public FlowCompensationPageViewModel(IPageViewModelAggregateService aggregateService,
                                             IFlowCompensationContentService contentService,
                                             IFlowCompensationCoordinator coordinator,
                                             IMapper mapper)
            : base(aggregateService)
        {
            _contentService = contentService;
            _coordinator = coordinator;
            _mapper = mapper;

            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;

            IMultipleChoiceQuestionModel flowCompensationRequiredQuestion = _contentService.FlowCompensationRequiredQuestion;
            FlowCompensationRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(flowCompensationRequiredQuestion);
            // A null mapping result leaves the question unwired, and both sync paths are skipped.
            if (FlowCompensationRequiredQuestionViewModel != null)
            {
                // Seeded before the handler is attached, so this initial assignment does not write
                // back to the coordinator.
                FlowCompensationRequiredQuestionViewModel.SelectedValue = coordinator.IsFlowCompensationRequired;
                FlowCompensationRequiredQuestionViewModel.PropertyChanged += FlowCompensationRequiredQuestionViewModelOnPropertyChanged;
            }
        }

        private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The service reports the pump-count change under the model property name. The page
            // re-raises it under its own view-model property name.
            if (Equals(e.PropertyName, "NumberOfPumpsParameterContentModel"))
            {
                RaisePropertyChanged(nameof(NumberOfPumpsContentViewModel));
            }
        }

        public IParameterContentViewModel TitleContentViewModel => GetParameterContentViewModel(() => _contentService.TitleContent);
        public IParameterContentViewModel NumberOfPumpsContentViewModel => GetParameterContentViewModel(() => _contentService.NumberOfPumpsParameterContentModel);

        /// <summary>
        /// Read from the coordinator on each get, with no cached copy held by the page.
        /// </summary>
        public bool NumberOfPumpsSetupVisible => _coordinator.NumberOfPumpsSetupApplicable;

        public IImageContentViewModel ImageContentViewModel
        {
            get
            {
                IImageContentModel imageContentViewModel = _contentService.ImageContent;
                IImageContentViewModel model = _mapper.Map<IImageContentViewModel>(imageContentViewModel);
                // Each read maps a new image view model and fixes its width at 800, which differs
                // from the 600 used on the cascade page.
                model.SetImageWidth(800);
                return model;
            }
        }

        public IMultipleChoiceQuestionViewModel FlowCompensationRequiredQuestionViewModel { get; }

        public bool SetupParametersVisible => _coordinator.FlowCompensationSetupApplicable;

        /// <summary>
        /// Re-mapped on every read, so it always reflects the service's current diagram model.
        /// </summary>
        public IDiagramContentViewModel FlowCompensationDiagramContentViewModel
        {
            get
            {
                IDiagramContentModel model = _contentService.FlowCompensationDiagramContentModel;
                return _mapper.Map<IDiagramContentViewModel>(model);
            }
        }

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The coordinator's applicability flag backs SetupParametersVisible, so the page
            // re-raises it under that name.
            if (Equals(e.PropertyName, "FlowCompensationSetupApplicable"))
            {
                RaisePropertyChanged(nameof(SetupParametersVisible));
            }
        }

        private void FlowCompensationRequiredQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only SelectedValue changes are forwarded. The coordinator receives the question's
            // current selection.
            if (Equals(e.PropertyName, "SelectedValue"))
            {
                _coordinator.IsFlowCompensationRequired = FlowCompensationRequiredQuestionViewModel.SelectedValue;
            }
        }

        /// <summary>
        /// The delegate is invoked at read time, so every getter maps the service's current content
        /// into a fresh view model.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            IParameterContentModel parameterContentModel = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }
    }
}
