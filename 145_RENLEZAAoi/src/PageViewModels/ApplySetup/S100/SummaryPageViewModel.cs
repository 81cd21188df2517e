/*
 * Page view model for a setup summary that exposes a mapped title and the coordinator's flow
 * items. It registers no change handlers, so a view sees a replaced FlowItems collection only when
 * it reads the property again.
 */
using AutoMapper;
using RENLEZA.Aoi.Coordinators.ApplySetup;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Services.AggregateService;
using RENLEZA.Aoi.Services.ContentService.ApplySetup;
using RENLEZA.Aoi.ViewModels;
using RENLEZA.Aoi.ViewModels.Content;

namespace RENLEZA.Aoi.PageViewModels.ApplySetup.S100
{
    public sealed class SummaryPageViewModel : PageViewModelBase
    {
        private readonly IApplySetupContentService _contentService;
        private readonly IMapper _mapper;
        private readonly IApplySetupCoordinator _coordinator;

        public SummaryPageViewModel(IPageViewModelAggregateService aggregateService,
            IApplySetupContentService contentService, IMapper mapper,
            IApplySetupCoordinator coordinator):base(aggregateService)
        {
            _contentService = contentService;
            _mapper = mapper;
            _coordinator = coordinator;
        }

        public IParameterContentViewModel TitleContentViewModel
        {
            get
            {
                IParameterContentModel contentModel = _contentService.TitleContent;
                // Maps the content service's current TitleContent on each read rather than caching
                // a view model.
                return _mapper.Map<IParameterContentViewModel>(contentModel);
            }
        }

        public FlowCollection FlowItems
        {
            // Passes the coordinator's collection straight through.
            get { return _coordinator.FlowItems; }
        }
    }
}
