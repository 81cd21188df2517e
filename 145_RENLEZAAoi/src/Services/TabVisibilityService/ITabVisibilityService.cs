/*
 * Answers whether the tab for a given page should be shown.
 */
namespace RENLEZA.Aoi.Services.TabVisibilityService
{
	using RENLEZA.Aoi.Enums;

	public interface ITabVisibilityService
	{
		bool IsVisible(PageOrder pageOrder);
	}
}
