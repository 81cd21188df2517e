using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FenveZa.Data;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// A part of a tool view that is not a control itself (a view model shown inside one): the
    /// owning view hands it the device, parameter source and settings and passes the lifecycle
    /// calls on. Device configuration and drive mode changes arrive as
    /// <see cref="OnDriveConfigurationStateChanged"/> and <see cref="OnDriveModeChanged"/>.
    /// </summary>
    public abstract class ConnectEventfulToolView : INotifyPropertyChanged
    {
        private IConnectDevice _device;
        private bool _modified;

        public IConnectDevice Device
        {
            get => _device;
            set
            {
                if (ReferenceEquals(_device, value))
                {
                    return;
                }

                if (_device != null)
                {
                    _device.ConfigurationStateChanged -= DeviceConfigurationStateChanged;
                    _device.PropertyChanged -= DevicePropertyChanged;
                }

                _device = value;

                if (_device != null)
                {
                    _device.ConfigurationStateChanged += DeviceConfigurationStateChanged;
                    _device.PropertyChanged += DevicePropertyChanged;
                }

                OnPropertyChanged(nameof(Device));
            }
        }

        public IDeviceParameterAccessor ParameterSource { get; set; }

        public ISettingsProvider Settings { get; set; }

        public bool Modified
        {
            get => _modified;
            set
            {
                if (_modified == value)
                {
                    return;
                }

                _modified = value;
                OnPropertyChanged(nameof(Modified));
            }
        }

        public virtual void OnViewInitialised()
        {
        }

        public virtual void OnViewActivated()
        {
        }

        public virtual void OnViewDeactivated()
        {
        }

        public virtual void OnViewClosing(ViewClosingReason reason)
        {
        }

        public virtual void OnViewClosed()
        {
        }

        public virtual void OnDataCommitting()
        {
        }

        /// <summary>
        /// Returns the result it is given.
        /// </summary>
        public virtual CommitDataResult OnDataCommitted(CommitDataResult commitResult)
        {
            return commitResult;
        }

        public virtual void OnSlotChanged(int slotNumber, IConnectDevice oldOption, IConnectDevice newOption)
        {
        }

        public virtual void OnDriveModeChanged()
        {
        }

        protected virtual void OnDriveConfigurationStateChanged(ConfigurationState state)
        {
        }

        private void DeviceConfigurationStateChanged(ConfigurationState state)
        {
            OnDriveConfigurationStateChanged(state);
        }

        private void DevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IConnectDevice.Mode))
            {
                OnDriveModeChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>A property value kept by name (the default until it is set).</summary>
        protected T Get<T>([CallerMemberName] string name = null) => _values.TryGetValue(name, out var value) ? (T)value : default(T);

        /// <summary>Keeps a property value by name and raises PropertyChanged when it changes.</summary>
        protected void Set<T>(T value, [CallerMemberName] string name = null)
        {
            if (_values.TryGetValue(name, out var current) && Equals(current, value))
            {
                return;
            }

            _values[name] = value;
            OnPropertyChanged(name);
        }

        protected void RaisePropertyChanged(string propertyName) => OnPropertyChanged(propertyName);
    }
}
