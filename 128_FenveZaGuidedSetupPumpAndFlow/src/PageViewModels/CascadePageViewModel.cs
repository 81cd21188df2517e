/*
 * Backs a guided-setup page by mapping content-service models into view models through AutoMapper
 * and keeping one multiple-choice question in step with the coordinator's
 * NumberOfSoftStartersInThisSystem. The constructor subscribes to both services, maps the
 * soft-starter question once and seeds its answer from the coordinator. After that, the
 * coordinator handler pushes coordinator changes into the question and the question handler writes
 * answers back. All other content is re-mapped on each property read, so raising a property's name
 * is enough for the view to fetch fresh content.
 */
using System;
using AutoMapper;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.Content;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels
{
    public sealed class CascadePageViewModel : PageViewModelBase
    {
        private readonly ICascadeContentService _contentService;
        private readonly ICascadeSetupCoordinator _coordinator;
        private readonly IMapper _mapper;

        public CascadePageViewModel(
            IPageViewModelAggregateService aggregateService,
            ICascadeContentService contentService,
            ICascadeSetupCoordinator coordinator,
            IMapper mapper) : base(aggregateService)
        {
            _contentService = contentService;
            _coordinator    = coordinator;
            _mapper         = mapper;

            // Both subscriptions are made before the question is mapped, and the coordinator
            // handler covers that window by checking the question for null.
            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;
            _coordinator.PropertyChanged    += CoordinatorOnPropertyChanged;

            var assistSoftStartersQuestion = _contentService.AssistSoftStartersQuestion;

            // The question is mapped once and kept for the page's lifetime as a get-only property,
            // unlike the other content view models, which are re-mapped on each read.
            AssistSoftStartersQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(assistSoftStartersQuestion);

            if (AssistSoftStartersQuestionViewModel != null)
            {
                // The answer is seeded before the handler is attached, so this first assignment is
                // not written back to the coordinator.
                AssistSoftStartersQuestionViewModel.SelectedValue = coordinator.NumberOfSoftStartersInThisSystem;

                // The handler runs only when the mapped question exists; the coordinator handler
                // skips its update when this property is null.
                AssistSoftStartersQuestionViewModel.PropertyChanged += AssistSoftStartersQuestionViewModelOnPropertyChanged;
            }
        }

        /// <summary>
        /// Only a change of AssistControlIoContent is forwarded; changes to the title,
        /// assist-control, sequencing or starts-per-hour content raise nothing here, so the view
        /// keeps its last mapped copies of those.
        /// </summary>
        private void ContentServiceOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(ICascadeContentService.AssistControlIoContent)))
            {
                RaisePropertyChanged(nameof(AssistControlIoContentViewModel));
            }
        }

        private void CoordinatorOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(ICascadeSetupCoordinator.NumberOfSoftStartersInThisSystem))
                && AssistSoftStartersQuestionViewModel != null)
            {
                AssistSoftStartersQuestionViewModel.SelectedValue = _coordinator.NumberOfSoftStartersInThisSystem;
            }
        }

        /// <summary>
        /// Reacts to every property change of the question, not only SelectedValue, and copies the
        /// current SelectedValue to the coordinator each time.
        /// </summary>
        private void AssistSoftStartersQuestionViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            _coordinator.NumberOfSoftStartersInThisSystem = AssistSoftStartersQuestionViewModel.SelectedValue;
        }

        /// <summary>
        /// Maps afresh on every read and sets the image width to 600 before returning.
        /// </summary>
        public IImageContentViewModel TitleContentViewModel
        {
            get
            {
                var model = _contentService.TitleContent;
                var viewModel = _mapper.Map<IImageContentViewModel>(model);

                viewModel.SetImageWidth(600);

                return viewModel;
            }
        }

        public IParameterContentViewModel AssistControlContentViewModel
        {
            get { return GetParameterContentViewModel(() => _contentService.AssistControlContent); }
        }

        public IMultipleChoiceQuestionViewModel AssistSoftStartersQuestionViewModel { get; }

        public IIoParameterContentViewModel AssistControlIoContentViewModel
        {
            get { return GetIoParameterContentViewModel(() => _contentService.AssistControlIoContent); }
        }

        public IParameterContentViewModel SequencingContentViewModel
        {
            get { return GetParameterContentViewModel(() => _contentService.SequencingContent); }
        }

        public IParameterContentViewModel StartsPerHourContentViewModel
        {
            get { return GetParameterContentViewModel(() => _contentService.StartsPerHourContent); }
        }

        /// <summary>
        /// The model is passed as a delegate so the content service is read at call time, then
        /// mapped; each getter built on this returns a newly mapped view model on every access.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var model = func.Invoke();

            return _mapper.Map<IParameterContentViewModel>(model);
        }

        private IIoParameterContentViewModel GetIoParameterContentViewModel(Func<IIoParameterContentModel> func)
        {
            var model = func.Invoke();

            return _mapper.Map<IIoParameterContentViewModel>(model);
        }
    }
}
