/*
 * Binds one device parameter, wrapped in a deferred CachedParameter, to a WPF control and exposes
 * it as the boolean IsBalanced, which is true when the parameter's value is 1. Setting IsBalanced
 * writes either 1 or the parameter's Default, and stores a matching opt-out flag in the settings
 * provider under the Device context. OnDeviceChanged rebinds the parameter and hides the control
 * when the device has none. Events from the settings provider and from the parameter only re-raise
 * IsBalanced notifications. ApplyPreTuneValues commits the cached value.
 */
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.Devices;
using FenveZa.Setup.Settings;
using System.Windows;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Controls
{
    public class MotorNoiseAndDynamicsControl : DeviceControlBase
    {
        #region Constants

        /// <summary>
        /// Key for the per-device opt-out flag, read and written by AutoSetOptOut and matched in
        /// OnSettingChanged.
        /// </summary>
        protected const string SettingKey = "Drive.Motor.AutoSetCurrentFilter.OptOut";

        #endregion

        #region Members

        public IParameter LoopFilterTimeConstantParameter
        {
            get => _loopFilterTimeConstantParameter;
            private set
            {
                // Skips the notification when the same instance, or null again, is assigned.
                if (Equals(value, _loopFilterTimeConstantParameter))
                {
                    return;
                }
                _loopFilterTimeConstantParameter = value;
                OnPropertyChanged(nameof(LoopFilterTimeConstantParameter));
            }

        }

        private IParameter _loopFilterTimeConstantParameter;

        public bool IsBalanced
        {
            get => LoopFilterTimeConstantParameter?.Value == (PValue)1m;
            set
            {
                // Returning early keeps a repeated assignment from rewriting the parameter and the
                // opt-out flag.
                if (value == IsBalanced)
                {
                    return;
                }

                if (LoopFilterTimeConstantParameter != null)
                {
                    // Turning on writes 1 and clears the opt-out. Turning off restores Default and
                    // records the opt-out, so OnDeviceChanged will not switch it back on by
                    // itself.
                    if (value)
                    {
                        LoopFilterTimeConstantParameter.SetValue((PValue)1m);
                        AutoSetOptOut = false;
                    }
                    else
                    {
                        LoopFilterTimeConstantParameter.SetValue(LoopFilterTimeConstantParameter.Default);
                        AutoSetOptOut = true;
                    }
                }

                OnPropertyChanged(nameof(IsBalanced));
            }
        }

        public bool AutoSetOptOut
        {
            // Falls back to false both when the setting is absent and when there is no provider.
            get => SettingsProvider?.ReadSetting<bool>(SettingKey, false, SettingContext.Device) ?? false;
            set
            {
                if (value == AutoSetOptOut)
                {
                    return;
                }

                // Without a provider nothing is stored, but the notification is still raised.
                SettingsProvider?.WriteSetting(SettingKey, value, SettingContext.Device);
                OnPropertyChanged(nameof(AutoSetOptOut));
            }
        }

        #endregion

        #region Constructor

        static MotorNoiseAndDynamicsControl()
        {
            // Makes WPF look up a default style keyed by this control's own type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MotorNoiseAndDynamicsControl), new FrameworkPropertyMetadata(typeof(MotorNoiseAndDynamicsControl)));
        }

        #endregion

        #region Methods

        public override void OnControlFocus()
        {
            // Only when the user has opted out is the cached parameter refreshed and IsBalanced
            // re-notified, so the displayed state follows the refreshed value.
            if (AutoSetOptOut && LoopFilterTimeConstantParameter is CachedParameter cachedParameter)
            {
                cachedParameter.Refresh();
                OnPropertyChanged(nameof(IsBalanced));
            }

            base.OnControlFocus();
        }

        protected override System.Threading.Tasks.Task OnDeviceChanged(FenveZa.Devices.IDevice oldDevice, FenveZa.Devices.IDevice newDevice)
        {
            // Unsubscribes before dropping the old wrapper, so its events no longer reach this
            // control.
            if (LoopFilterTimeConstantParameter != null)
            {
                LoopFilterTimeConstantParameter.PropertyChanged -= OnLoopFilterTimeConstantPropertyChanged;
                LoopFilterTimeConstantParameter = null;
            }

            var parameter = newDevice?.Parameter(4, 12);
            if (parameter != null)
            {
                // Deferred caching holds the value until ApplyPreTuneValues commits it.
                LoopFilterTimeConstantParameter = new CachedParameter(parameter, newDevice, ParameterCacheMode.Deferred);
                if (LoopFilterTimeConstantParameter != null)
                {
                    LoopFilterTimeConstantParameter.PropertyChanged += OnLoopFilterTimeConstantPropertyChanged;
                    //Set balanced based on current value or setting read from file if previous attempt to balanced failed and optOut is false.
                    if (!AutoSetOptOut && LoopFilterTimeConstantParameter.Value == LoopFilterTimeConstantParameter.Default)
                    {
                        IsBalanced = true;
                    }
                }
            }
            // The control is shown only when the new device supplied the parameter.
            SetVisibility();

            return base.OnDeviceChanged(oldDevice, newDevice);
        }

        public override System.Threading.Tasks.Task OnDriveModeChanged()
        {
            AutoSetOptOut = false; //Reset to default - every time new drive type/mode is set
            // Passing the current device as both old and new rebuilds the wrapper. Because the
            // opt-out was just cleared, the rebuild sets IsBalanced when the value equals Default.
            OnDeviceChanged(Device, Device); //To update LoopFilterTimeConstantParameter

            return base.OnDriveModeChanged();
        }

        protected override System.Threading.Tasks.Task OnSettingsProviderChanged(ISettingsProvider oldProvider, ISettingsProvider newProvider)
        {
            // Handlers move from the old provider to the new one, so only the current provider's
            // events are handled.
            if (oldProvider != null)
            {
                oldProvider.WriteSettingSuccessfullyCompleted -= OnSettingChanged;
                oldProvider.Reset -= OnSettingsProviderReset;
            }

            if (newProvider != null)
            {
                newProvider.WriteSettingSuccessfullyCompleted += OnSettingChanged;
                newProvider.Reset += OnSettingsProviderReset;
            }

            return base.OnSettingsProviderChanged(oldProvider, newProvider);
        }

        private void OnSettingsProviderReset(object sender, SettingsProviderResetEventArgs e)
        {
            // Only a Device-context reset aimed at this control's own device turns IsBalanced on.
            if (e.Context == SettingContext.Device && ReferenceEquals(e.ContextObject, Device))
            {
                IsBalanced = true;
            }
        }

        private void OnSettingChanged(object sender, SettingsProviderEventArgs e)
        {
            // Writes under any other key are ignored.
            if (e.Name == SettingKey)
            {
                OnPropertyChanged(nameof(IsBalanced));
            }
        }

        private void OnLoopFilterTimeConstantPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of Value can change IsBalanced.
            if (e.PropertyName == nameof(LoopFilterTimeConstantParameter.Value))
            {
                OnPropertyChanged(nameof(IsBalanced));
            }
        }

        protected virtual void SetVisibility()
        {
            var displayed = LoopFilterTimeConstantParameter != null;
            SetCurrentValue(VisibilityProperty, displayed ? Visibility.Visible : Visibility.Collapsed);
        }

        public void ApplyPreTuneValues()
        {
            // Only a CachedParameter has anything to commit. With no parameter, nothing happens.
            if (LoopFilterTimeConstantParameter is CachedParameter nonCommitedParameter)
            {
                nonCommitedParameter.Commit(true);
            }
        }

        #endregion
    }
}
