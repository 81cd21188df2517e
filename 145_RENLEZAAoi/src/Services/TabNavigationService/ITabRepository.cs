/*
 * Supplies the start page and the read-only order of tab pages.
 */
namespace RENLEZA.Aoi.Services.TabNavigationService
{
	using System.Collections.ObjectModel;
	using RENLEZA.Aoi.Enums;

	public interface ITabRepository
	{
		PageOrder StartTab { get; }

		ReadOnlyCollection<PageOrder> TabOrder { get; }
	}
}
