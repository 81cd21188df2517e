/*
 * Adds whether this module can be, and is, selected as the primary one.
 */
namespace RENLEZA.Aoi.ViewModels.OptionModule.PlcCm
{
	public interface IOptionModuleWithPrimarySelectionViewModel : IOptionModuleViewModel
	{
		bool IsSelectableAsPrimary { get; }

		bool IsSelectedAsPrimary { get; set; }
	}
}
