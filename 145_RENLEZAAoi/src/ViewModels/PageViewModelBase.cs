/*
 * Base for page view models. It takes the device connection and the context help service from the
 * aggregate service and exposes the device's online state. It raises IsDriveOnline whenever the
 * device reports that its online state changed. OnActivated and OnDeactivated are empty hooks for
 * derived pages.
 */
using System;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Services.ContextHelpService;
using RENLEZA.Aoi.Services.AggregateService;

namespace RENLEZA.Aoi.ViewModels
{
    public abstract class PageViewModelBase : BindableBase
    {
        private readonly IConnectDevice _connectDevice;

        protected PageViewModelBase(IPageViewModelAggregateService aggregateService)
        {
            _connectDevice = aggregateService.ConnectDevice;
            ContextHelpService = aggregateService.ContextHelpService;

            // IsDriveOnline reads the device on each access, so this event is what makes bindings
            // re-read it.
            _connectDevice.OnlineStateChanged += ConnectDeviceOnOnlineStateChanged;
        }

        public virtual void OnActivated()
        {
        }

        public virtual void OnDeactivated()
        {
        }

        public virtual bool IsDriveOnline
        {
            get { return _connectDevice.IsOnline; }
        }

        public virtual IContextHelpService ContextHelpService { get; }


        private void ConnectDeviceOnOnlineStateChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(IsDriveOnline));
        }
    }
}
