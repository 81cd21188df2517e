namespace RENLEZA.Aoi.Services.TabVisibilityService.S100
{
    using RENLEZA.Aoi.Enums;

    /// <summary>
    /// Provide tab to view.
    /// </summary>
    public class TabVisibilityService : ITabVisibilityService
    {
        /// <summary>
        /// Gets a value indicating whether the page is visible or not.
        /// </summary>
        /// <param name="pageOrder">Page order</param>
        /// <returns>Whether the page is visible on the tab or not.</returns>
        public bool IsVisible(PageOrder pageOrder)
        {
            // We always show the tab in S100
            return true;
        }
    }
}
