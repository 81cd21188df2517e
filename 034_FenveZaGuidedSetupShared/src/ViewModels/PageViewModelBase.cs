/*
 * Base for page view models. It takes the connected device and the context help service from an
 * aggregate service and exposes the device's online state. It raises IsDriveOnline each time the
 * device reports an online state change. OnActivated and OnDeactivated do nothing here and serve
 * as hooks for derived pages.
 */
using System;

using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.Services.AggregateService;
using FenveZa.GuidedSetup.Shared.Services.ContextHelpService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.Shared.ViewModels
{
    public abstract class PageViewModelBase : BindableBase
    {
        private readonly IConnectDevice _connectDevice;

        protected PageViewModelBase(IPageViewModelAggregateService aggregateService)
        {
            _connectDevice = aggregateService.ConnectDevice;
            ContextHelpService = aggregateService.ContextHelpService;
            // Lets IsDriveOnline bindings refresh on each state change without the page checking
            // the device itself.
            _connectDevice.OnlineStateChanged += ConnectDeviceOnOnlineStateChanged;
        }

        public virtual void OnActivated()
        {
        }

        public virtual void OnDeactivated()
        {
        }

        public virtual bool IsDriveOnline => _connectDevice.IsOnline;

        public virtual IContextHelpService ContextHelpService { get; }

        private void ConnectDeviceOnOnlineStateChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(IsDriveOnline));
        }
    }
}
