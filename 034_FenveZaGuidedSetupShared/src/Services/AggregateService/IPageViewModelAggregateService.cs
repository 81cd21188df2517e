/*
 * Bundles the connected device and the context help service into one object for page view models.
 */
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;

namespace FenveZa.GuidedSetup.Shared.Services.AggregateService
{
    public interface IPageViewModelAggregateService
    {
        IConnectDevice ConnectDevice { get; }

        IContextHelpService ContextHelpService { get; }
    }
}
