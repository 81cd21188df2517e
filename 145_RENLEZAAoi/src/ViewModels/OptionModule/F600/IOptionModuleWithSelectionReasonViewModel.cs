/*
 * Option module view model that also exposes the reason the module was selected.
 */
namespace RENLEZA.Aoi.ViewModels.OptionModule.F600
{
    public interface IOptionModuleWithSelectionReasonViewModel : IOptionModuleViewModel
    {
        string SelectionReason { get; }
    }
}
