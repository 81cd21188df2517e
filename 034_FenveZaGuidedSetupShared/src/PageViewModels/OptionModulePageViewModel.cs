/*
 * Builds the page's list of option modules once, at construction: it reads the selector models
 * from the option-module service, maps them to view models with AutoMapper, sorts them by slot and
 * exposes the result as an observable collection.
 */
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using FenveZa.GuidedSetup.Shared.Models.OptionModule;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.Services.OptionModuleService.WithReason;
using FenveZa.GuidedSetup.Shared.ViewModels;
using FenveZa.GuidedSetup.Shared.ViewModels.OptionModule;
using System.Collections.ObjectModel;
using FenveZa.Slots;

namespace FenveZa.GuidedSetup.Shared.PageViewModels
{
    /// <summary>
    /// View model for the option module page
    /// </summary>
    public sealed class OptionModulePageViewModel : PageViewModelBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aggregateService"></param>
        /// <param name="optionModuleService"></param>
        /// <param name="mapper"></param>
        public OptionModulePageViewModel(IPageViewModelAggregateService aggregateService,
            IOptionModuleWithSelectionReasonService optionModuleService,
            IMapper mapper) : base(aggregateService)
        {
            var optionModuleSelectorModels = optionModuleService.OptionModuleWithReasonSelectorModels;
            var optionModules = mapper.Map<IEnumerable<IOptionModuleWithSelectionReasonViewModel>>(optionModuleSelectorModels);
            // Sorts by slot type in descending order, then by slot number ascending within each
            // type. For example, two modules of the same type in slots 3 and 1 come out as 1, 3.
            // Ties on both keys keep their mapped order because LINQ ordering is stable.
            var sorted = optionModules
                .OrderByDescending(m => m.CurrentSlot.SlotType)
                .ThenBy(m => m.CurrentSlot.SlotNumber);
            // The sort is deferred and runs only here, when the collection copies it. Later
            // changes to the collection are not re-sorted.
            OptionModuleViewModels = new ObservableCollection<IOptionModuleWithSelectionReasonViewModel>(sorted);
        }

        /// <summary>
        /// Option Module view models
        /// </summary>
        public ObservableCollection<IOptionModuleWithSelectionReasonViewModel> OptionModuleViewModels { get; }
    }
}
