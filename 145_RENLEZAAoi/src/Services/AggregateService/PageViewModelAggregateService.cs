using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Services.ContextHelpService;

namespace RENLEZA.Aoi.Services.AggregateService
{
    /// <summary>
    /// Hands page view models the services they all take, in one constructor argument.
    /// </summary>
    public class PageViewModelAggregateService : IPageViewModelAggregateService
    {
        public PageViewModelAggregateService(IConnectDevice connectDevice, IContextHelpService contextHelpService)
        {
            ConnectDevice = connectDevice;
            ContextHelpService = contextHelpService;
        }

        public IConnectDevice ConnectDevice { get; }

        public IContextHelpService ContextHelpService { get; }
    }
}
