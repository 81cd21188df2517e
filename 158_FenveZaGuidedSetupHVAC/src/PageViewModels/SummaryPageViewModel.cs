/*
 * Summary page view model that shows the apply-setup title and flow items. The title is mapped
 * from the content service on every read. FlowItems is passed straight through from the
 * apply-setup coordinator, and the coordinator's FlowItems change notifications are raised again
 * here so a bound view refreshes.
 */
using System.ComponentModel;
using FenveZa.GuidedSetup.Shared.Coordinators.ApplySetup;
using FenveZa.GuidedSetup.Shared.Models;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.Services.ContentService.ApplySetup;
using FenveZa.GuidedSetup.Shared.ViewModels;
using AutoMapper;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.HVAC.PageViewModels
{
    public sealed class SummaryPageViewModel : PageViewModelBase
    {
        //================================================ V a r i a b l e s 
        #region - FIELDS -
        private readonly IApplySetupContentService _contentService;
        private readonly IMapper _mapper;
        private readonly IApplySetupCoordinator _coordinator;
        #endregion

        //================================================ C o n s t r u c t i o n 
        #region - CONSTRUCTOR -
        public SummaryPageViewModel(IPageViewModelAggregateService aggregateService,
            IApplySetupContentService contentService,
            IMapper mapper,
            IApplySetupCoordinator coordinator) : base(aggregateService)
        {
            _contentService = contentService;
            _mapper = mapper;
            _coordinator = coordinator;

            // Subscribing in the constructor forwards FlowItems notifications from construction
            // onward, for as long as the coordinator holds this handler.
            coordinator.PropertyChanged += CoordinatorOnPropertyChanged;
        }
        #endregion

        //================================================ P R O P E R T I E S 
        #region - PROPERTIES -
        public IParameterContentViewModel TitleContentViewModel
        {
            get
            {
                // Not cached: every get maps the current TitleContent through AutoMapper, which
                // produces a new view model each time.
                var content = _contentService.TitleContent;
                return _mapper.Map<IParameterContentViewModel>(content);
            }
        }

        public FlowCollection FlowItems => _coordinator.FlowItems;

        #endregion
        //================================================ M E T H O D S 
        #region - METHODS -
        private void CoordinatorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // nameof yields "FlowItems", so only that exact name is forwarded. A null or empty
            // property name, which signals that all properties changed, is not relayed.
            if (Equals(e.PropertyName, nameof(_coordinator.FlowItems)))
            {
                RaisePropertyChanged(nameof(FlowItems));
            }
        }

        #endregion METHODS
    }
}
