/*
 * Decides whether validating a page sends the user back to the start tab: the summary page is left
 * alone, and any other page goes to the start tab only while the connected device reports online.
 */
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Services.TabNavigationService;

namespace RENLEZA.Aoi.Services
{
    /// <inheritdoc />
    public sealed class PageValidationService : IPageValidationService
    {
        private readonly IConnectDevice _connectDevice;
        private readonly ITabNavigationService _tabNavigationService;

        /// <summary>Initializes a new instance of the <see cref="PageValidationService"/> class.</summary>
        /// <param name="connectDevice">The connect device.</param>
        /// <param name="tabNavigationService">The tab navigation service.</param>
        public PageValidationService(IConnectDevice connectDevice, ITabNavigationService tabNavigationService)
        {
            this._connectDevice = connectDevice;
            this._tabNavigationService = tabNavigationService;
        }

        /// <inheritdoc />
        public void Validate(PageOrder pageOrder)
        {
            // Summary returns early, so it never triggers navigation whatever the device state.
            if (pageOrder == PageOrder.Summary)
            {
                return;
            }

            if (this._connectDevice.IsOnline)
            {
                // The null-conditional call skips navigation when no tab service was supplied.
                this._tabNavigationService?.GoToStartTab();
            }
        }
    }
}
