/*
 * Groups the connected device and the context help service behind one interface, so page view
 * models need only one dependency.
 */
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Services.ContextHelpService;

namespace RENLEZA.Aoi.Services.AggregateService
{
    public interface IPageViewModelAggregateService
    {
        IConnectDevice ConnectDevice { get; }
        IContextHelpService ContextHelpService { get; }
    }
}
