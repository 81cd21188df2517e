/*
 * Error condition that is triggered, with a localized message, while the host's device reports
 * that it is offline. Initialise keeps the host. ManageEventHandlers(true) attaches a weak
 * OnlineStateChanged handler to the host's Device. Activate evaluates the current state at once,
 * so Initialise must run before either of the other two.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Conditions.Error
{
    using System;
    using System.Windows;
    using Connect.Extensions;
    using Strings;

    public class OnlineCondition : ErrorCondition
    {
        // FIELDS

        private IConnectViewHost3 _connectViewHost;

        // INITIALIZE

        public override void Initialise(IConnectViewHost3 connectViewHost)
        {
            this._connectViewHost = connectViewHost;
        }

        public override void Activate()
        {
            // Calls the handler directly so the state is known before any change event arrives.
            this.DeviceOnOnlineStateChanged(this._connectViewHost.Device, EventArgs.Empty);
        }

        public override void ManageEventHandlers(bool isAdd)
        {
            if (isAdd)
            {
                // Removing first stops repeated calls with true from stacking duplicate handlers.
                WeakEventManager<IConnectDevice, EventArgs>.RemoveHandler(this._connectViewHost.Device, nameof(this._connectViewHost.Device.OnlineStateChanged), this.DeviceOnOnlineStateChanged);
                WeakEventManager<IConnectDevice, EventArgs>.AddHandler(this._connectViewHost.Device, nameof(this._connectViewHost.Device.OnlineStateChanged), this.DeviceOnOnlineStateChanged);
            }
            else
            {
                WeakEventManager<IConnectDevice, EventArgs>.RemoveHandler(this._connectViewHost.Device, nameof(this._connectViewHost.Device.OnlineStateChanged), this.DeviceOnOnlineStateChanged);
            }
        }

        private void DeviceOnOnlineStateChanged(object sender, EventArgs e)
        {
            // If the sender is not an IConnectDevice, Message and IsTriggered keep their earlier
            // values.
            if (sender is IConnectDevice device)
            {
                var isOffline = !device.IsOnline;
                this.Message = isOffline ? SR.OnlineCondition_IsTriggered_Message : string.Empty;
                this.IsTriggered = isOffline;
            }
        }
    }
}
