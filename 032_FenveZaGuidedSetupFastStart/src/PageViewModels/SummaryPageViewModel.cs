using AutoMapper;
using FenveZa.GuidedSetup.Shared.Coordinators.ApplySetup;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.Services.ContentService.ApplySetup;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.FastStart.PageViewModels
{
    /// <summary>
    /// Represents a Summary view model
    /// </summary>
    public sealed class SummaryPageViewModel : PageViewModelBase
    {
        private readonly IApplySetupContentService _contentService;
        private readonly IMapper _mapper;
        private readonly IApplySetupCoordinator _coordinator;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aggregateService"> Page view model aggregate service </param>
        /// <param name="contentService"> Apply setup content service </param>
        /// <param name="mapper"> Automapper </param>
        /// <param name="coordinator"> Apply setup coordinator </param>
        public SummaryPageViewModel(IPageViewModelAggregateService aggregateService, IApplySetupContentService contentService, IMapper mapper, IApplySetupCoordinator coordinator) : base(aggregateService)
        {
            _contentService = contentService;
            _mapper = mapper;
            _coordinator = coordinator;
        }

        /// <summary>
        /// Title content view model
        /// </summary>
        public IParameterContentViewModel TitleContentViewModel
        {
            // The title is mapped on every read with no caching, so it reflects the content
            // service at the moment of reading.
            get
            {
                var model = _contentService.TitleContent;
                var contentViewModel = _mapper.Map<IParameterContentViewModel>(model);
                return contentViewModel;
            }
        }


        /// <summary>
        /// Returns the coordinator's collection itself. This class raises no PropertyChanged if the
        /// coordinator replaces it.
        /// </summary>
        public Shared.Models.FlowCollection FlowItems => _coordinator.FlowItems;

    }
}
