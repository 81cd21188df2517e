/*
 * Builds the option module page's slot list once, at construction, by wrapping each selector model
 * from the option module service in its own view model. Later changes to the service's model list
 * are not picked up here, because the collection is a copy made at construction.
 */
namespace FenveZa.GuidedSetup.PlcControlledMotion.PageViewModels
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using FenveZa.GuidedSetup.PlcControlledMotion.Services.OptionModulesService;
    using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.OptionModule;
    using FenveZa.GuidedSetup.Shared.Services.AggregateService;
    using FenveZa.GuidedSetup.Shared.ViewModels;

    /// <summary>
    /// Option module page whose slots can be marked as the primary (PLC communication) module.
    /// </summary>
    public sealed class OptionModuleWithPrimarySelectionPageViewModel : PageViewModelBase
    {
        public OptionModuleWithPrimarySelectionPageViewModel(
            IPageViewModelAggregateService aggregateService,
            IOptionModuleWithPrimarySelectionService optionModuleService)
            : base(aggregateService)
        {
            // Slots are listed by slot type, then by slot number.
            var viewModels = optionModuleService.OptionModuleWithPrimarySelectorModels
                .Select(m => (IOptionModuleWithPrimarySelectionViewModel)new OptionModuleWithPrimarySelectionViewModel(m))
                .OrderByDescending(m => m.CurrentSlot.SlotType)
                .ThenBy(m => m.CurrentSlot.SlotNumber);
            // Copying into an ObservableCollection runs the ordered query now; for example, two
            // slots of the same type numbered 2 and 1 end up listed as 1, then 2.
            OptionModuleViewModels = new ObservableCollection<IOptionModuleWithPrimarySelectionViewModel>(viewModels);
        }

        public ObservableCollection<IOptionModuleWithPrimarySelectionViewModel> OptionModuleViewModels { get; }
    }
}
