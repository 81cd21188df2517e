using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using FenveZa.Devices;
using FenveZa.Setup.Monitoring;
using NLog;

namespace FenveZa.Setup.Services.Devices.Monitors
{
    /// <summary>
    /// Base of the monitors of one device: holds the device and the monitor state, layout and dock;
    /// each monitor finds its parameters in GetParameters and starts/stops watching them.
    /// </summary>
    public abstract class DeviceMonitorBase : IDeviceMonitor
    {
        protected static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        protected DeviceMonitorBase(IDevice device)
        {
            Device = device;
        }

        public IDevice Device { get; }

        private MonitorState _state;
        public MonitorState State
        {
            get { return _state; }
            protected set
            {
                if (value == _state)
                    return;
                _state = value;
                OnPropertyChanged();
            }
        }

        private MonitorLayout _layout;
        public MonitorLayout Layout
        {
            get { return _layout; }
            set
            {
                if (value == _layout)
                    return;
                _layout = value;
                OnPropertyChanged();
            }
        }

        private Dock _dock;
        public Dock Dock
        {
            get { return _dock; }
            set
            {
                if (value == _dock)
                    return;
                _dock = value;
                OnPropertyChanged();
            }
        }

        public abstract void StartMonitoring();

        public abstract void StopMonitoring();

        /// <summary>
        /// Looks up the parameters the monitor watches on Device.
        /// </summary>
        protected abstract void GetParameters();

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
