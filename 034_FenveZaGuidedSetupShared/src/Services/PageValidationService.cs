/*
 * Reacts to page validation by sending the user back to the start tab while the connected device
 * is online.
 */
namespace FenveZa.GuidedSetup.Shared.Services
{
    using FenveZa.Connect.Extensions;
    using FenveZa.GuidedSetup.Shared.PageDescriptor;
    using FenveZa.GuidedSetup.Shared.Services.TabNavigationService;

    public sealed class PageValidationService : IPageValidationService
    {
        private readonly IConnectDevice _connectDevice;
        private readonly ITabNavigationService _tabNavigationService;

        public PageValidationService(IConnectDevice connectDevice, ITabNavigationService tabNavigationService)
        {
            this._connectDevice = connectDevice;
            this._tabNavigationService = tabNavigationService;
        }

        public void Validate(IPageDescriptor pageDescriptor)
        {
            // A page whose Index is int.MaxValue is skipped entirely, so no navigation happens for
            // it.
            if (pageDescriptor.Index == int.MaxValue)
            {
                return;
            }

            if (this._connectDevice.IsOnline)
            {
                // A missing navigation service is tolerated, and the call is then skipped.
                this._tabNavigationService?.GoToStartTab();
            }
        }
    }
}
