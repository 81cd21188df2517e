/*
 * Backs the PlcCm apply-setup summary page, which listens to a coordinator that also reports
 * documentation feedback. A FlowItems change from the coordinator is re-raised for the view. An
 * ErrorMessage change that carries text shows that text in a modal error box, titled with the
 * documentation tooltip resource. The title is mapped from the content service on every read, and
 * the step list is read straight from the coordinator.
 */
using System.ComponentModel;
using System.Windows;
using AutoMapper;
using RENLEZA.Aoi.Coordinators.ApplySetup;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Properties;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.ContentService.ApplySetup;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;

namespace RENLEZA.Aoi.PageViewModels.ApplySetup.PlcCm
{
    /// <summary>
    /// Summary page of the PlcCm setup; a documentation error reported by the coordinator is shown in a
    /// message box.
    /// </summary>
    public sealed class SummaryPageViewModel : PageViewModelBase
    {
        private readonly IApplySetupContentService _contentService;
        private readonly IMapper _mapper;
        private readonly IApplySetupWithDocumentationFeedbackCoordinator _coordinator;

        public SummaryPageViewModel(IPageViewModelAggregateService aggregateService,
            IApplySetupContentService contentService, IMapper mapper,
            IApplySetupWithDocumentationFeedbackCoordinator coordinator)
            : base(aggregateService)
        {
            _contentService = contentService;
            _mapper = mapper;
            _coordinator = coordinator;
            // Detaching before attaching leaves this instance's handler on the coordinator exactly
            // once.
            coordinator.PropertyChanged -= CoordinatorOnPropertyChanged;
            coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }

        public IParameterContentViewModel TitleContentViewModel
        {
            get
            {
                IParameterContentModel contentModel = _contentService.TitleContent;
                return _mapper.Map<IParameterContentViewModel>(contentModel);
            }
        }

        public FlowCollection FlowItems
        {
            get { return _coordinator.FlowItems; }
        }

        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(IApplySetupCoordinator.FlowItems)))
            {
                RaisePropertyChanged(nameof(FlowItems));
            }

            // An empty message counts as cleared and shows nothing. MessageBox.Show blocks until
            // OK is pressed, so this handler does not return while the dialog is open.
            if (Equals(e.PropertyName, nameof(IApplySetupWithDocumentationFeedbackCoordinator.ErrorMessage)) && _coordinator.ErrorMessage != string.Empty)
            {
                MessageBox.Show(_coordinator.ErrorMessage, Resources.AoiView_Documentation_Tooltip, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
