/*
 * Adds primary-selection state to the shared option module contract: a read-only eligibility flag
 * and a settable selection flag.
 */
using FenveZa.GuidedSetup.Shared.ViewModels.OptionModule;

namespace FenveZa.GuidedSetup.PlcControlledMotion.ViewModels.OptionModule
{
    public interface IOptionModuleWithPrimarySelectionViewModel : IOptionModuleViewModel
    {
        bool IsSelectableAsPrimary { get; }

        bool IsSelectedAsPrimary { get; set; }
    }
}
