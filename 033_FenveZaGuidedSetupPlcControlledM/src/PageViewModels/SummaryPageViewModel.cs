/*
 * Shows the summary page's title content and the apply-setup flow items held by the coordinator.
 * The page subscribes to the coordinator and re-raises FlowItems when it changes. When the
 * coordinator reports a non-empty error message, a modal error message box shows it.
 */
namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    using System.ComponentModel;
    using System.Windows;
    using AutoMapper;
    using FenveZa.GuidedSetup.Shared.Coordinators.ApplySetup;
    using FenveZa.GuidedSetup.Shared.Models;
    using FenveZa.GuidedSetup.Shared.Properties;
    using FenveZa.GuidedSetup.Shared.Services.AggregateService;
    using FenveZa.GuidedSetup.Shared.Services.ContentService.ApplySetup;
    using FenveZa.GuidedSetup.Shared.ViewModels;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

    /// <summary>
    /// Summary page: the apply-setup flow items; a documentation error reported by the coordinator is
    /// shown in a message box.
    /// </summary>
    public sealed class SummaryPageViewModel : PageViewModelBase
    {
        private readonly IApplySetupContentService _contentService;
        private readonly IMapper _mapper;
        private readonly IApplySetupWithDocumentationFeedbackCoordinator _coordinator;

        public SummaryPageViewModel(
            IPageViewModelAggregateService aggregateService,
            IApplySetupContentService contentService,
            IMapper mapper,
            IApplySetupWithDocumentationFeedbackCoordinator coordinator)
            : base(aggregateService)
        {
            _contentService = contentService;
            _mapper = mapper;
            _coordinator = coordinator;
            // The handler is attached in the constructor and never removed, so it keeps firing for
            // as long as the coordinator raises events.
            coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        /// <summary>
        /// The title content is mapped to a new view model on every read, not cached.
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel => _mapper.Map<IParameterContentViewModel>(_contentService.TitleContent);

        public FlowCollection FlowItems => _coordinator.FlowItems;

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IApplySetupCoordinator.FlowItems)))
            {
                RaisePropertyChanged(nameof(FlowItems));
            }

            // An empty or null message means no error, so clearing ErrorMessage raises the event
            // without showing a box.
            if (Equals(e.PropertyName, nameof(IApplySetupWithDocumentationFeedbackCoordinator.ErrorMessage)) && !string.IsNullOrEmpty(_coordinator.ErrorMessage))
            {
                // The message box is modal and blocks the handler until OK is pressed; its caption
                // comes from the shared resources.
                MessageBox.Show(_coordinator.ErrorMessage, Resources.AoiView_Documentation_Tooltip, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
