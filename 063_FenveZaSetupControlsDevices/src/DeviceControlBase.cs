/*
 * Base for WPF user controls that show one device, with Device, SettingsProvider and Overlay as
 * dependency properties. When Device changes, the property callback moves the control's event
 * subscriptions from the old device to the new one and then awaits the virtual OnDeviceChanged.
 * Later device events pass through async void handlers into the matching virtual Task hooks. Every
 * exception is logged there instead of escaping. Derived controls override only the hooks they
 * need. OnControlClosed clears Device, and that same callback then detaches every subscription.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Setup.Settings;
using NLog;

namespace FenveZa.Setup.Controls.Devices
{
    /// <summary>
    /// Base of the setup controls that show one device: follows the device's property, mode and
    /// online-state changes and hands them to the virtual handlers derived controls override.
    /// </summary>
    public class DeviceControlBase : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Logs exceptions caught in the async void handlers, because an exception leaving an async
        /// void method cannot be caught by whoever raised the event.
        /// </summary>
        protected static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Defaults to null. OnDevicePropChanged runs on every value change and keeps the event
        /// subscriptions in step with the current device.
        /// </summary>
        public static readonly DependencyProperty DeviceProperty =
            DependencyProperty.Register("Device", typeof(IDevice), typeof(DeviceControlBase),
                new PropertyMetadata(null, OnDevicePropChanged));

        /// <summary>
        /// Each change is forwarded to OnSettingsProviderChanged with the old and the new provider.
        /// </summary>
        public static readonly DependencyProperty SettingsProviderProperty =
            DependencyProperty.Register("SettingsProvider", typeof(ISettingsProvider), typeof(DeviceControlBase),
                new PropertyMetadata(null, OnSettingsProviderPropChanged));

        /// <summary>
        /// Has no change callback, so setting Overlay only stores the value for derived controls
        /// and bindings.
        /// </summary>
        public static readonly DependencyProperty OverlayProperty =
            DependencyProperty.Register("Overlay", typeof(CTOverlay), typeof(DeviceControlBase), new PropertyMetadata(null));

        /// <summary>
        /// Raised for the plain properties of derived controls through SetField and
        /// OnPropertyChanged, and with "Device" whenever Device changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public IDevice Device
        {
            get { return (IDevice)GetValue(DeviceProperty); }
            set { SetValue(DeviceProperty, value); }
        }

        public ISettingsProvider SettingsProvider
        {
            get { return (ISettingsProvider)GetValue(SettingsProviderProperty); }
            set { SetValue(SettingsProviderProperty, value); }
        }

        /// <summary>The overlay shown over the control while it cannot be used.</summary>
        public CTOverlay Overlay
        {
            get { return (CTOverlay)GetValue(OverlayProperty); }
            set { SetValue(OverlayProperty, value); }
        }

        /// <summary>
        /// CallerMemberName fills in the calling member's name, so a property setter can call this
        /// with no argument.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sets a backing field and raises PropertyChanged when the value changed.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Uses EqualityComparer<T>.Default, so types that override Equals are compared by
            // value. An equal value leaves the field untouched, raises nothing and returns false.
            if (System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Is async void because WPF property-changed callbacks must return void. The try/catch
        /// keeps a failing override from escaping the callback.
        /// </summary>
        private static async void OnDevicePropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (DeviceControlBase)d;
            var oldDevice = e.OldValue as IDevice;
            var newDevice = e.NewValue as IDevice;
            try
            {
                // Unsubscribes from the old device first so it can no longer call into this
                // control. The same three handlers are then attached to the new device, the
                // configuration one only when the device also implements IDeviceConfiguration.
                if (oldDevice != null)
                {
                    oldDevice.PropertyChanged -= control.DevicePropertyChanged;
                    oldDevice.OnlineStateChanged -= control.DeviceOnlineStateChanged;
                    if (oldDevice is IDeviceConfiguration oldConfiguration)
                        oldConfiguration.ConfigurationStateChanged -= control.DeviceConfigurationStateChanged;
                }
                if (newDevice != null)
                {
                    newDevice.PropertyChanged += control.DevicePropertyChanged;
                    newDevice.OnlineStateChanged += control.DeviceOnlineStateChanged;
                    if (newDevice is IDeviceConfiguration newConfiguration)
                        newConfiguration.ConfigurationStateChanged += control.DeviceConfigurationStateChanged;
                }
                // Raised before the hook, so bindings see the new device even while the override
                // is still awaiting.
                control.OnPropertyChanged("Device");
                // Runs after the new subscriptions are in place, so device events can reach the
                // handlers while this override is still awaiting.
                await control.OnDeviceChanged(oldDevice, newDevice);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private static async void OnSettingsProviderPropChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Either argument is null when the provider is first set or when it is cleared.
                await ((DeviceControlBase)d).OnSettingsProviderChanged((ISettingsProvider)e.OldValue, (ISettingsProvider)e.NewValue);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Every property change goes to OnDevicePropertyChanged first. "Mode" and "Slots" then
        /// also trigger OnDriveModeChanged or OnSlotDeviceChanged, which start only after the
        /// general hook has finished.
        /// </summary>
        private async void DevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                await OnDevicePropertyChanged(sender, e);
                if (e.PropertyName == "Mode")
                    await OnDriveModeChanged();
                else if (e.PropertyName == "Slots")
                    await OnSlotDeviceChanged();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private async void DeviceOnlineStateChanged(object sender, OnlineState state)
        {
            try
            {
                // No dispatcher marshalling happens here, so the override runs on the thread that
                // raised OnlineStateChanged.
                await OnOnlineStateChanged(sender, state);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private async void DeviceConfigurationStateChanged(ConfigurationState state)
        {
            try
            {
                await OnDeviceConfigurationStateChanged(state);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Each hook does nothing by default and returns a completed task, so derived controls
        /// override only what they need.
        /// </summary>
        protected virtual Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice) => Task.CompletedTask;

        protected virtual Task OnDeviceConfigurationStateChanged(ConfigurationState state) => Task.CompletedTask;

        protected virtual Task OnSettingsProviderChanged(ISettingsProvider oldProvider, ISettingsProvider newProvider) => Task.CompletedTask;

        protected virtual Task OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e) => Task.CompletedTask;

        protected virtual Task OnOnlineStateChanged(object sender, OnlineState state) => Task.CompletedTask;

        /// <summary>
        /// Public, unlike the other hooks, so a host can call it directly as well as through a
        /// "Mode" property change.
        /// </summary>
        public virtual Task OnDriveModeChanged() => Task.CompletedTask;

        public virtual Task OnSlotDeviceChanged() => Task.CompletedTask;

        /// <summary>Called by the host when the control is shown.</summary>
        public virtual void OnControlFocus() { }

        /// <summary>Called by the host when the control is hidden.</summary>
        public virtual void OnControlUnfocused() { }

        /// <summary>Called by the host when the control is closed for good.</summary>
        public virtual void OnControlClosed()
        {
            // Setting Device to null runs OnDevicePropChanged with no new device, which detaches
            // every device event so the device no longer holds references to this control.
            // Overrides that skip the base call keep those subscriptions.
            Device = null;
        }

        /// <summary>
        /// The nearest ancestor of the element, in the visual tree (else the logical tree), of type T; null when none.
        /// </summary>
        protected static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            // Only Visual elements are passed to VisualTreeHelper.GetParent. Other elements, such
            // as content elements, go straight to the logical tree.
            DependencyObject parent = child is System.Windows.Media.Visual ? System.Windows.Media.VisualTreeHelper.GetParent(child) : null;
            // The logical parent is also used when a visual has no visual parent, for example an
            // element not yet placed in a rendered tree.
            parent = parent ?? LogicalTreeHelper.GetParent(child);
            if (parent == null)
                return null;
            // Climbs one level per call until an element of type T is found or the root is
            // reached. The starting element itself is never returned, even if it is a T.
            return parent as T ?? FindParent<T>(parent);
        }
    }
}
