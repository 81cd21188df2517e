/*
 * Builds the PlcCm option module page's slot list once, when the page is constructed, from the
 * service's primary-selector models. The mapped view models are sorted by slot type, highest
 * first, and then by slot number, lowest first. The sorted sequence is copied into an observable
 * collection for binding.
 */
namespace RENLEZA.Aoi.PageViewModels.OptionModule.PlcCm
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using AutoMapper;
    using RENLEZA.Aoi.Services.AggregateService;
    using RENLEZA.Aoi.Services.OptionModuleService.PlcCm;
    using RENLEZA.Aoi.ViewModels;
    using RENLEZA.Aoi.ViewModels.OptionModule.PlcCm;

    /// <summary>
    /// An option module page view-model whose slots can be marked as the primary (PLC communication) module.
    /// </summary>
    public sealed class OptionModuleWithPrimarySelectionPageViewModel : PageViewModelBase
    {
        public OptionModuleWithPrimarySelectionPageViewModel(
            IPageViewModelAggregateService aggregateService,
            IOptionModuleWithPrimarySelectionService optionModuleService,
            IMapper mapper)
            : base(aggregateService)
        {
            var models = optionModuleService.OptionModuleWithPrimarySelectorModels;
            var viewModels = mapper.Map<IEnumerable<IOptionModuleWithPrimarySelectionViewModel>>(models)
                .OrderByDescending(m => m.CurrentSlot.SlotType)
                .ThenBy(m => m.CurrentSlot.SlotNumber);
            // The sorting query is lazy and runs here, when the collection copies it. This class
            // never rebuilds the collection afterwards.
            OptionModuleViewModels = new ObservableCollection<IOptionModuleWithPrimarySelectionViewModel>(viewModels);
        }

        public ObservableCollection<IOptionModuleWithPrimarySelectionViewModel> OptionModuleViewModels { get; }
    }
}
