using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Controls;
using FenveZa.Data;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// WPF base of extension views. The host sets the descriptor, device, settings, command
    /// manager and arguments after creating the view, then calls <see cref="OnViewInitialised"/>.
    /// </summary>
    public abstract class ConnectViewUserControlBase : UserControl, IConnectViewHost3, IConnectViewHostEvents2, INotifyPropertyChanged, IDisposable
    {
        private IConnectDevice _device;
        private bool _modified;

        public IConnectViewDescriptor ViewDescriptor { get; set; }

        public IDevice UnderlyingDevice { get; set; }

        public ISettingsProvider Settings { get; set; }

        public IConnectCommandManager CommandManager { get; set; }

        public IDictionary<string, object> ViewArguments { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// True for views whose edits stay in <see cref="CachedParameters"/> until the host commits.
        /// </summary>
        public virtual bool IsCachingView => false;

        public IConnectDevice Device
        {
            get => _device;
            set
            {
                if (ReferenceEquals(_device, value))
                {
                    return;
                }

                var old = _device;
                _device = value;
                // The old device's cached copies stop listening to its parameters.
                Release(Parameters);
                Parameters = new CachedDeviceParameters(value?.UnderlyingDevice);
                OnDeviceChanged(old, value);
                OnPropertyChanged(nameof(Device));
            }
        }

        /// <summary>
        /// Same as <see cref="Device"/>.
        /// </summary>
        public IConnectDevice ConnectDevice => Device;

        public bool IsOnline => Device?.IsOnline ?? false;

        /// <summary>
        /// The parameters the view works on: cached copies of the device's parameters, whose writes the host (or
        /// the view) commits.
        /// </summary>
        public ParameterList Parameters { get; private set; } = new ParameterList();

        public ParameterList CachedParameters => Parameters;

        /// <summary>
        /// Lets the list's cached copies stop listening to their device's parameters.
        /// </summary>
        private static void Release(ParameterList parameters)
        {
            foreach (var cached in parameters.OfType<IDisposable>())
            {
                cached.Dispose();
            }
        }

        /// <summary>
        /// The view's cached copies of its device's parameters. A guided setup's reset clears the list and builds its
        /// kernel over it again: cleared, the list lets go of its copies and holds new copies of the device's parameters.
        /// </summary>
        private sealed class CachedDeviceParameters : ParameterList
        {
            private readonly IDevice _device;

            internal CachedDeviceParameters(IDevice device) : base(device, ParameterListOptions.CreateCachedParameters)
            {
                _device = device;
            }

            protected override void ClearItems()
            {
                Release(this);
                base.ClearItems();
                foreach (var parameter in new ParameterList(_device, ParameterListOptions.CreateCachedParameters))
                {
                    Add(parameter);
                }
            }
        }

        /// <summary>
        /// The live parameters of the device.
        /// </summary>
        public IDeviceParameterAccessor MonitoredParameters => Device;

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

        System.Collections.ObjectModel.ObservableCollection<IParameter> IConnectViewHost.Parameters => Parameters;

        /// <summary>
        /// Parameter of the device by menu and parameter number given as mm * 1000 + ppp.
        /// </summary>
        public IParameter Parameter(int mmppp) => Parameter(mmppp / 1000, mmppp % 1000);

        public IParameter Parameter(int menuNumber, int parameterNumber) => Device?.Parameter(menuNumber, parameterNumber);

        public IParameter Parameter(string parameterName) => Device?.Parameter(parameterName);

        /// <summary>
        /// Whether this view shows the associated object (the underlying device).
        /// </summary>
        public virtual bool IsOpenFor(object associatedObject, IDictionary<string, object> arguments)
        {
            return ReferenceEquals(UnderlyingDevice, associatedObject);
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

        /// <summary>
        /// False keeps the view open; true by default.
        /// </summary>
        public virtual bool OnViewClosing(ViewClosingReason reason)
        {
            return true;
        }

        public virtual void OnViewClosed()
        {
        }

        /// <summary>
        /// False stops the commit; true by default.
        /// </summary>
        public virtual bool OnDataCommitting()
        {
            return true;
        }

        /// <summary>
        /// Clears <see cref="Modified"/> after a successful commit.
        /// </summary>
        public virtual void OnDataCommitted(CommitDataResult result)
        {
            if (result == CommitDataResult.Success)
            {
                Modified = false;
            }
        }

        public void OpenView(string viewIdentifier)
        {
            OpenView(viewIdentifier, null);
        }

        /// <summary>
        /// Asks the host to open a view; context is the object it is for (null = this device).
        /// </summary>
        public bool OpenView(string viewIdentifier, object context, IDictionary<string, object> arguments = null)
        {
            var e = new OpenViewEventArgs(viewIdentifier, context ?? Device, arguments);
            OnOpenView?.Invoke(this, e);
            return e.Success;
        }

        /// <summary>
        /// Whether the host has the view and it suits this view's device; descriptor is its
        /// descriptor, or null.
        /// </summary>
        public bool IsChildViewAvailable(string viewIdentifier, out IConnectViewDescriptor descriptor)
        {
            var e = new QueryViewExistsEventArgs(viewIdentifier, Device);
            OnQueryViewExists?.Invoke(this, e);
            descriptor = e.Descriptor;
            return descriptor != null;
        }

        /// <summary>
        /// Has the host create a view, for this view's device, to be shown inside this one; null
        /// when none was created or it is not a TSdkView.
        /// </summary>
        public IConnectViewHost CreateChildView<TSdkView>(string viewIdentifier, IDictionary<string, object> arguments = null)
            where TSdkView : IConnectViewHost
        {
            var e = new CreateViewEventArgs(viewIdentifier, Device, arguments);
            OnCreateView?.Invoke(this, e);
            return e.Result is TSdkView ? e.Result : null;
        }

        public event EventHandler<OpenViewEventArgs> OnOpenView;

        public event EventHandler<QueryViewExistsEventArgs> OnQueryViewExists;

        public event EventHandler<CreateViewEventArgs> OnCreateView;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnDeviceChanged(IConnectDevice oldDevice, IConnectDevice newDevice)
        {
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Lets go of the device.
        /// </summary>
        public virtual void Dispose()
        {
            Device = null;
        }
    }
}
