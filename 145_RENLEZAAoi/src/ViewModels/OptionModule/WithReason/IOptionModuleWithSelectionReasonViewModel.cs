/*
 * Adds a selection reason string to the option module view model.
 */
namespace RENLEZA.Aoi.ViewModels.OptionModule.WithReason
{
	public interface IOptionModuleWithSelectionReasonViewModel : IOptionModuleViewModel
	{
		string SelectionReason { get; }
	}
}
