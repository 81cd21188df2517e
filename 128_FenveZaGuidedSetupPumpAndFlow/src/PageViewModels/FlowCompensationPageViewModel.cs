/*
 * Backs a guided-setup page for flow compensation. A question mapped once from the content service
 * is seeded from, and written back to, the coordinator's IsFlowCompensationRequired. The rest of
 * the content (title, pump count, image, diagram) is mapped through AutoMapper on each read. Two
 * visibility flags read the coordinator's FlowCompensationSetupApplicable and
 * NumberOfPumpsSetupApplicable directly and are re-raised when the coordinator reports them
 * changing. Content changes are forwarded only for the number-of-pumps model, so that section
 * alone is re-read when the content service updates it.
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
    public sealed class FlowCompensationPageViewModel : PageViewModelBase
    {
        private readonly IFlowCompensationContentService _contentService;
        private readonly IFlowCompensationCoordinator _coordinator;
        private readonly IMapper _mapper;

        public FlowCompensationPageViewModel(
            IPageViewModelAggregateService aggregateService,
            IFlowCompensationContentService contentService,
            IFlowCompensationCoordinator coordinator,
            IMapper mapper) : base(aggregateService)
        {
            _contentService = contentService;
            _coordinator = coordinator;
            _mapper = mapper;

            // Neither of these two handlers touches the question, so they need nothing mapped
            // before they are attached.
            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;

            var flowCompensationRequiredQuestion = _contentService.FlowCompensationRequiredQuestion;

            FlowCompensationRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(flowCompensationRequiredQuestion);

            if (FlowCompensationRequiredQuestionViewModel != null)
            {
                // Seeded before the write-back handler is attached, so the initial value does not
                // round-trip to the coordinator.
                FlowCompensationRequiredQuestionViewModel.SelectedValue = coordinator.IsFlowCompensationRequired;

                FlowCompensationRequiredQuestionViewModel.PropertyChanged += FlowCompensationRequiredQuestionViewModelOnPropertyChanged;
            }
        }

        /// <summary>
        /// Title, image and diagram content are not forwarded; only the number-of-pumps model
        /// triggers a re-read by the view.
        /// </summary>
        private void ContentServiceOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IFlowCompensationContentService.NumberOfPumpsParameterContentModel)))
            {
                RaisePropertyChanged(nameof(NumberOfPumpsContentViewModel));
            }
        }

        public IParameterContentViewModel TitleContentViewModel
        {
            get { return GetParameterContentViewModel(() => _contentService.TitleContent); }
        }

        public IParameterContentViewModel NumberOfPumpsContentViewModel
        {
            get { return GetParameterContentViewModel(() => _contentService.NumberOfPumpsParameterContentModel); }
        }

        /// <summary>
        /// Read straight from the coordinator on each access; its change is raised when the
        /// coordinator reports NumberOfPumpsSetupApplicable changing.
        /// </summary>
        public bool NumberOfPumpsSetupVisible
        {
            get { return _coordinator.NumberOfPumpsSetupApplicable; }
        }

        /// <summary>
        /// Mapped fresh on each read, with the image width set to 800.
        /// </summary>
        public IImageContentViewModel ImageContentViewModel
        {
            get
            {
                var model = _contentService.ImageContent;
                var viewModel = _mapper.Map<IImageContentViewModel>(model);

                viewModel.SetImageWidth(800);

                return viewModel;
            }
        }

        public IMultipleChoiceQuestionViewModel FlowCompensationRequiredQuestionViewModel { get; }

        /// <summary>
        /// Reflects the coordinator's FlowCompensationSetupApplicable and is re-raised by the
        /// coordinator handler when that value changes.
        /// </summary>
        public bool SetupParametersVisible
        {
            get { return _coordinator.FlowCompensationSetupApplicable; }
        }

        /// <summary>
        /// Mapped on each access, and no change notification is raised for it, so a new diagram
        /// reaches the view only when the view reads the property again on its own.
        /// </summary>
        public IDiagramContentViewModel FlowCompensationDiagramContentViewModel
        {
            get
            {
                var model = _contentService.FlowCompensationDiagramContentModel;

                return _mapper.Map<IDiagramContentViewModel>(model);
            }
        }

        private void CoordinatorOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only FlowCompensationSetupApplicable and NumberOfPumpsSetupApplicable are forwarded;
            // other coordinator changes are ignored.
            if (Equals(e.PropertyName, nameof(IFlowCompensationCoordinator.FlowCompensationSetupApplicable)))
            {
                RaisePropertyChanged(nameof(SetupParametersVisible));
            }
            else if (Equals(e.PropertyName, nameof(IFlowCompensationCoordinator.NumberOfPumpsSetupApplicable)))
            {
                RaisePropertyChanged(nameof(NumberOfPumpsSetupVisible));
            }
        }

        /// <summary>
        /// Only SelectedValue changes reach the coordinator. No coordinator change is pushed back
        /// into the question, so after seeding the answer flows one way only.
        /// </summary>
        private void FlowCompensationRequiredQuestionViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IMultipleChoiceQuestionViewModel.SelectedValue)))
            {
                _coordinator.IsFlowCompensationRequired = FlowCompensationRequiredQuestionViewModel.SelectedValue;
            }
        }

        /// <summary>
        /// Reads the model through the delegate at call time and maps it, returning a new view
        /// model on each property read.
        /// </summary>
        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var model = func.Invoke();

            return _mapper.Map<IParameterContentViewModel>(model);
        }
    }
}
