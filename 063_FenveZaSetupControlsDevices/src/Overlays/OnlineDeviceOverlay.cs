/*
 * Shows or hides an overlay according to a device's online state. Changing Device moves the
 * OnlineStateChanged subscription to the new device. Each property change or state event runs
 * Update, which either rebuilds the content as a panel holding the header and a message and shows
 * it, or closes the overlay when no condition holds.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Setup.Controls.Devices.Properties;

namespace FenveZa.Setup.Controls.Devices.Overlays
{
    /// <summary>
    /// Overlay over a control that needs its device online: shown while the device is offline (when
    /// <see cref="ShowOverlayWhenOffline"/>) or has lost its connection (when <see cref="ShowOverlayOnTimeout"/>),
    /// with the header and what to do, laid out in <see cref="Orientation"/>.
    /// </summary>
    public class OnlineDeviceOverlay : CTOverlay
    {
        /// <summary>
        /// Its callback moves the event subscription. The flag, orientation and header properties
        /// only rerun Update.
        /// </summary>
        public static readonly DependencyProperty DeviceProperty = DependencyProperty.Register("Device", typeof(IDevice),
            typeof(OnlineDeviceOverlay), new PropertyMetadata(null, OnDeviceChanged));

        public static readonly DependencyProperty ShowOverlayOnTimeoutProperty = DependencyProperty.Register("ShowOverlayOnTimeout",
            typeof(bool), typeof(OnlineDeviceOverlay), new PropertyMetadata(false, (d, e) => ((OnlineDeviceOverlay)d).Update()));

        public static readonly DependencyProperty ShowOverlayWhenOfflineProperty = DependencyProperty.Register("ShowOverlayWhenOffline",
            typeof(bool), typeof(OnlineDeviceOverlay), new PropertyMetadata(false, (d, e) => ((OnlineDeviceOverlay)d).Update()));

        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation",
            typeof(Orientation), typeof(OnlineDeviceOverlay), new PropertyMetadata(Orientation.Horizontal, (d, e) => ((OnlineDeviceOverlay)d).Update()));

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object),
            typeof(OnlineDeviceOverlay), new PropertyMetadata(null, (d, e) => ((OnlineDeviceOverlay)d).Update()));

        public IDevice Device
        {
            get { return (IDevice)GetValue(DeviceProperty); }
            set { SetValue(DeviceProperty, value); }
        }

        public bool ShowOverlayOnTimeout
        {
            get { return (bool)GetValue(ShowOverlayOnTimeoutProperty); }
            set { SetValue(ShowOverlayOnTimeoutProperty, value); }
        }

        public bool ShowOverlayWhenOffline
        {
            get { return (bool)GetValue(ShowOverlayWhenOfflineProperty); }
            set { SetValue(ShowOverlayWhenOfflineProperty, value); }
        }

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        private static void OnDeviceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var overlay = (OnlineDeviceOverlay)d;
            // Detaching from the old device stops it from calling Update on this overlay after the
            // device has been replaced.
            if (e.OldValue is IDevice oldDevice)
                oldDevice.OnlineStateChanged -= overlay.OnOnlineStateChanged;
            if (e.NewValue is IDevice newDevice)
                newDevice.OnlineStateChanged += overlay.OnOnlineStateChanged;
            // Runs immediately so the overlay reflects the new device's current state without
            // waiting for the next event.
            overlay.Update();
        }

        private void OnOnlineStateChanged(object sender, OnlineState state)
        {
            // The event may arrive on another thread. Update creates WPF elements, so in that case
            // it is run synchronously on the overlay's dispatcher.
            if (Dispatcher.CheckAccess())
                Update();
            else
                Dispatcher.Invoke(Update);
        }

        private void Update()
        {
            // Null when Device is null, and then neither comparison below holds.
            var state = Device?.OnlineState;
            bool timedOut = state == OnlineState.Disconnected;
            // Unknown counts as offline, so a device whose state is not yet known gets the
            // must-be-online text.
            bool offline = state == OnlineState.Offline || state == OnlineState.Unknown;
            // Disconnected needs ShowOverlayOnTimeout, and Offline or Unknown need
            // ShowOverlayWhenOffline. For example, with only ShowOverlayWhenOffline set, a
            // Disconnected device closes the overlay.
            if (Device != null && ((timedOut && ShowOverlayOnTimeout) || (offline && ShowOverlayWhenOffline)))
            {
                // A new panel is built on every qualifying update, so changes to Orientation or
                // Header show on the next call.
                var panel = new StackPanel { Orientation = Orientation };
                panel.Children.Add(new ContentPresenter { Content = Header });
                // The message depends only on timedOut: Disconnected gets the unable-to-contact
                // text, and Offline or Unknown gets the must-be-online text.
                panel.Children.Add(new TextBlock { Text = timedOut ? SR.OnlineDeviceOverlay_UnableToContact : SR.OnlineDeviceOverlay_MustBeOnline });
                Content = panel;
                ShowOverlay();
            }
            else
            {
                CloseOverlay();
            }
        }
    }
}
