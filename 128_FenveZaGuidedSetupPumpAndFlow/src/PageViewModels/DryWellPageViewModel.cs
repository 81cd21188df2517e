/*
 * Backs a guided-setup page for dry-well detection. Content is read from the content service and
 * mapped through AutoMapper on each read, while the required-detection question is mapped once and
 * bound to the coordinator's IsDryWellDetectionRequired: seeded from it, then written back on each
 * answer. Coordinator changes to SetupErrorMessage and DryWellConfigurationApplicable, and content
 * changes to DryWellContent, are re-raised under this page's own property names so the view
 * refreshes them. The page properties hold no state of their own and read straight through to the
 * coordinator or content service.
 */
using System;
using AutoMapper;
using FenveZa.GuidedSetup.PumpAndFlow.Coordinators;
using FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.PumpAndFlow.PageViewModels
{
    public sealed class DryWellPageViewModel : PageViewModelBase
    {
        private readonly IDryWellSetupContentService _contentService;
        private readonly IDryWellSetupCoordinator    _coordinator;
        private readonly IMapper                     _mapper;

        public DryWellPageViewModel(
            IPageViewModelAggregateService aggregateService,
            IDryWellSetupContentService contentService,
            IDryWellSetupCoordinator coordinator,
            IMapper mapper)
            : base(aggregateService)
        {
            _contentService = contentService;
            _coordinator    = coordinator;
            _mapper         = mapper;

            _coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
            _contentService.PropertyChanged += ContentServiceOnPropertyChanged;

            var dryWellRequiredQuestion = _contentService.DryWellRequiredQuestion;

            DryWellRequiredQuestionViewModel = _mapper.Map<IMultipleChoiceQuestionViewModel>(dryWellRequiredQuestion);

            if (DryWellRequiredQuestionViewModel != null)
            {
                // Seeded before the handler is attached, so this first value is not written back
                // to the coordinator.
                DryWellRequiredQuestionViewModel.SelectedValue = coordinator.IsDryWellDetectionRequired;

                DryWellRequiredQuestionViewModel.PropertyChanged += DryWellRequiredQuestionOnPropertyChanged;
            }
        }

        public IParameterContentViewModel TitleContentViewModel
        {
            get { return GetParameterContentViewModel(() => _contentService.TitleContent); }
        }

        /// <summary>
        /// False when the coordinator's message is null or empty, true for any other text.
        /// </summary>
        public bool HasSetupErrorMessage
        {
            get { return !string.IsNullOrEmpty(_coordinator.SetupErrorMessage); }
        }

        public string SetupErrorMessage
        {
            get { return _coordinator.SetupErrorMessage; }
        }

        public IMultipleChoiceQuestionViewModel DryWellRequiredQuestionViewModel { get; }

        public bool DryWellSetupVisible
        {
            get { return _coordinator.DryWellConfigurationApplicable; }
        }

        public IParameterContentViewModel DryWellContentViewModel
        {
            get { return GetParameterContentViewModel(() => _contentService.DryWellContent); }
        }

        private IParameterContentViewModel GetParameterContentViewModel(Func<IParameterContentModel> func)
        {
            var model = func.Invoke();

            return _mapper.Map<IParameterContentViewModel>(model);
        }

        /// <summary>
        /// Only SelectedValue changes are copied to the coordinator; other notifications from the
        /// question are ignored.
        /// </summary>
        private void DryWellRequiredQuestionOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IMultipleChoiceQuestionViewModel.SelectedValue)))
            {
                _coordinator.IsDryWellDetectionRequired = DryWellRequiredQuestionViewModel.SelectedValue;
            }
        }

        /// <summary>
        /// The two checks are independent ifs. A SetupErrorMessage change raises both page
        /// properties derived from it, so the error flag and its text refresh together.
        /// </summary>
        private void CoordinatorOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IDryWellSetupCoordinator.SetupErrorMessage)))
            {
                RaisePropertyChanged(nameof(HasSetupErrorMessage));
                RaisePropertyChanged(nameof(SetupErrorMessage));
            }

            if (Equals(e.PropertyName, nameof(IDryWellSetupCoordinator.DryWellConfigurationApplicable)))
            {
                RaisePropertyChanged(nameof(DryWellSetupVisible));
            }
        }

        /// <summary>
        /// Only DryWellContent is forwarded; the title content is never re-raised, so the view
        /// keeps its first mapped title.
        /// </summary>
        private void ContentServiceOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IDryWellSetupContentService.DryWellContent)))
            {
                RaisePropertyChanged(nameof(DryWellContentViewModel));
            }
        }
    }
}
