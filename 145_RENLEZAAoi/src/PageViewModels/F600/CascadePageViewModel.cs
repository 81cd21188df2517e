/*
 * Builds a setup page from content-service models, which AutoMapper turns into view models, and
 * keeps one multiple-choice answer in step with a setup coordinator. The constructor subscribes to
 * change events on the content service and the coordinator, maps the soft-starter question, and
 * seeds its selection from the coordinator. After that, coordinator changes are pushed into the
 * question and question changes are written back to the coordinator. Every content property maps
 * the service's current model on each read, but only the IO content is re-announced when the
 * service reports a change.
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
    public sealed class CascadePageViewModel : PageViewModelBase
    {
        private readonly ICascadeContentService _contentService;
        private readonly ICascadeSetupCoordinator _coordinator;
        private readonly IMapper _mapper;

        public CascadePageViewModel(IPageViewModelAggregateService aggregateService,
                                    ICascadeContentService contentService,
                                    ICascadeSetupCoordinator coordinator,
                                    IMapper mapper)
            : base(aggregateService)
        {
            _contentService = contentService;
            _coordinator = coordinator;
            _mapper = mapper;

            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;

            IMultipleChoiceQuestionModel assistSoftstartersQuestion = _contentService.AssistSoftStartersQuestion;
            AssistSoftStartersQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(assistSoftstartersQuestion);
            // The mapped question may be null, and then neither direction of syncing is wired up,
            // so the question handler never runs against a null view model.
            if (AssistSoftStartersQuestionViewModel != null)
            {
                // The question is seeded before its handler is attached on the next line, so this
                // starting value is not written back to the coordinator.
                AssistSoftStartersQuestionViewModel.SelectedValue = coordinator.NumberOfSoftStartersInThisSystem;
                AssistSoftStartersQuestionViewModel.PropertyChanged += AssistSoftStartersQuestionViewModelOnPropertyChanged;
            }
        }

        private void ContentServiceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the IO content is re-announced here. The other content view models still map
            // fresh on each read, but no notification asks the view to read them again.
            if (Equals(e.PropertyName, "AssistControlIoContent"))
            {
                RaisePropertyChanged(nameof(AssistControlIoContentViewModel));
            }
        }

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Copies a value set on the coordinator into the question so the page shows it. The
            // null check matches the constructor, which may leave the question unmapped.
            if (Equals(e.PropertyName, "NumberOfSoftStartersInThisSystem"))
            {
                if (AssistSoftStartersQuestionViewModel != null)
                {
                    AssistSoftStartersQuestionViewModel.SelectedValue = _coordinator.NumberOfSoftStartersInThisSystem;
                }
            }
        }

        /// <summary>
        /// Unlike the other question handlers in this document, this one does not filter on the
        /// property name. Any change on the question copies SelectedValue to the coordinator.
        /// </summary>
        private void AssistSoftStartersQuestionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _coordinator.NumberOfSoftStartersInThisSystem = AssistSoftStartersQuestionViewModel.SelectedValue;
        }

        public IImageContentViewModel TitleContentViewModel
        {
            get
            {
                IImageContentModel imageContentViewModel = _contentService.TitleContent;
                IImageContentViewModel model = _mapper.Map<IImageContentViewModel>(imageContentViewModel);
                // A new image view model is mapped on every read, and its width is set to 600
                // before the view receives it.
                model.SetImageWidth(600);
                return model;
            }
        }

        public IParameterContentViewModel AssistControlContentViewModel => GetParameterContentViewModel(() => _contentService.AssistControlContent);
        public IMultipleChoiceQuestionViewModel AssistSoftStartersQuestionViewModel { get; }
        public IIoParameterContentViewModel AssistControlIoContentViewModel => GetIoParameterContentViewModel(() => _contentService.AssistControlIoContent);
        public IParameterContentViewModel SequencingContentViewModel => GetParameterContentViewModel(() => _contentService.SequencingContent);
        public IParameterContentViewModel StartsPerHourContentViewModel => GetParameterContentViewModel(() => _contentService.StartsPerHourContent);

        /// <summary>
        /// The delegate puts off reading the service until the getter runs, so each call maps the
        /// service's current model into a new view model.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            IParameterContentModel parameterContentModel = func.Invoke();
            return _mapper.Map<IParameterContentViewModel>(parameterContentModel);
        }

        private IIoParameterContentViewModel GetIoParameterContentViewModel(Func<IIoParameterContentModel> func)
        {
            IIoParameterContentModel ioParameterContentModel = func.Invoke();
            return _mapper.Map<IIoParameterContentViewModel>(ioParameterContentModel);
        }
    }
}
