/*
 * Adds a selection reason string to the option module view model.
 */
namespace FenveZa.GuidedSetup.Shared.ViewModels.OptionModule
{
    public interface IOptionModuleWithSelectionReasonViewModel : IOptionModuleViewModel
    {
        string SelectionReason { get; }
    }
}
