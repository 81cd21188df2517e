namespace RENLEZA.Aoi.PageViewModels.OptionModule.WithReason
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using AutoMapper;
    using RENLEZA.Aoi.Services.OptionModuleService.WithReason;
    using RENLEZA.Aoi.Services.AggregateService;
    using RENLEZA.Aoi.ViewModels;
    using RENLEZA.Aoi.ViewModels.OptionModule.WithReason;

    /// <summary>
    /// An option module page view-model that is used when featuring selectable reasons.
    /// </summary>
    public sealed class OptionModulePageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionModulePageViewModel"/> class.
        /// </summary>
        /// <param name="aggregateService">
        /// The aggregate service providing base services to the view-model
        /// </param>
        /// <param name="optionModuleService">
        /// The service that handles option module services.
        /// </param>
        /// <param name="mapper">
        /// Allows mapping between object and view-models.
        /// </param>
        public OptionModulePageViewModel(
            IPageViewModelAggregateService aggregateService,
            IOptionModuleWithSelectionReasonService optionModuleService,
            IMapper mapper)
            : base(aggregateService)
        {
            var models = optionModuleService.OptionModuleWithReasonSelectorModels;
            // Higher slot types come first and, within a type, slots ascend by number, so modules
            // with type values 2, 1, 1 and slots 3, 2, 1 are ordered (2,3), (1,1), (1,2).
            var viewModels = mapper.Map<IEnumerable<IOptionModuleWithSelectionReasonViewModel>>(models)
                .OrderByDescending(m => m.CurrentSlot.SlotType)
                .ThenBy(m => m.CurrentSlot.SlotNumber);
            // The collection is filled once here, so later changes to the service models are not
            // reflected.
            OptionModuleViewModels = new ObservableCollection<IOptionModuleWithSelectionReasonViewModel>(viewModels);
        }

        /// <summary>
        /// Gets a collection that allows binding on the view, so that it may has binding access
        /// </summary>
        public ObservableCollection<IOptionModuleWithSelectionReasonViewModel> OptionModuleViewModels { get; }
    }
}
