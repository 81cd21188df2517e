/*
 * Wraps one device from the imported device manager so that callers get the full device interface
 * from a parameter manager. One of the Connect overloads or ConnectWithConfiguration creates that
 * device and subscribes to its change events. From then on almost every member forwards to it, and
 * events are relayed with this manager as sender. Members other than Device, Connect and Dispose
 * read the wrapped device directly, so they must only be used after a connection. Dispose
 * unsubscribes from the device and then disposes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using FenveZa.Common;
using FenveZa.Common.Devices;
using FenveZa.Common.Weak;
using FenveZa.Devices;
using FenveZa.DeviceSupport;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.PropertyCollection;
using FenveZa.Properties;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Slots;

namespace FenveZa.Services.Parameters.ParameterManager
{
    /// <summary>
    /// NonShared creation gives every importer its own manager, and so its own wrapped device and
    /// connection state.
    /// </summary>
    [Export(typeof(IParameterManager))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ParameterManager : IParameterManager
    {
        /// <summary>
        /// Factory used by every Connect overload and by OpenValueProvider to build the wrapped
        /// device.
        /// </summary>
        [Import]
        private IDeviceManager _provider;
        /// <summary>
        /// The wrapped device that receives nearly all calls, or null until a Connect or
        /// OpenValueProvider creates it.
        /// </summary>
        private IDevice _dbDevice;
        /// <summary>
        /// Set once a Connect overload finishes; the classifier, device and configuration overloads
        /// throw InvalidOperationException if it is already true.
        /// </summary>
        private bool _isInitialised;
        public bool CanOverride(int menu, int parameter, string field)
        {
            // Overrides are not available through this manager, and any call fails with
            // NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds the wrapped device from a classifier alone, so it carries type information but no
        /// values from any provider.
        /// </summary>
        public void Connect(IClassifier classifier)
        {
            if (classifier == null)
            {
                throw new ArgumentNullException("classifier");
            }
            if (_isInitialised == true)
            {
                throw new System.InvalidOperationException("ParameterManager already initialised");
            }
            if (classifier != null)
            {
                _dbDevice = _provider.CreateBasicDevice(classifier);
                _dbDevice
                  .PropertyChanged += OnPropertyChanged;
                _dbDevice.ConfigurationStateChanged += OnConfigurationStateChanged;
                _dbDevice.OnlineStateChanged += OnOnlineStateChanged;
                _dbDevice.DestinationPropertyChanged += OnDestinationPropertyChanged;
                _isInitialised = true;
            }
        }

        /// <summary>
        /// Unlike the other overloads, this one has no null or double-connection check: with a null
        /// provider no device is created, but the manager is still marked initialised.
        /// </summary>
        public void Connect(IValueProvider valueProvider)
        {
            if (valueProvider != null)
            {
                _dbDevice = _provider.CreateBasicDevice(valueProvider);
                _dbDevice
                  .PropertyChanged += OnPropertyChanged;
                _dbDevice.ConfigurationStateChanged += OnConfigurationStateChanged;
                _dbDevice.OnlineStateChanged += OnOnlineStateChanged;
                _dbDevice.DestinationPropertyChanged += OnDestinationPropertyChanged;
                // Only file-slot data carries an owner, so only then is the new device's Owner
                // replaced.
                if (valueProvider is IFileSlotData)
                {
                    _dbDevice.Owner = (valueProvider as IFileSlotData).Owner;
                }
            }
            _isInitialised = true;
        }

        /// <summary>
        /// Copies the live device's configuration and owner and gives each occupied slot a fresh
        /// device of the same type, and subscribes to its change events so they are relayed with
        /// this manager as sender.
        /// </summary>
        public void Connect(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            if (_isInitialised == true)
            {
                throw new System.InvalidOperationException("ParameterManager already initialised");
            }
            // The guard above has already thrown when initialised, so this block always runs here.
            if (_isInitialised == false)
            {
                _dbDevice = _provider.CreateBasicDevice(device);
                _dbDevice
                  .PropertyChanged += OnPropertyChanged;
                _dbDevice.ConfigurationStateChanged += OnConfigurationStateChanged;
                _dbDevice.OnlineStateChanged += OnOnlineStateChanged;
                _dbDevice.DestinationPropertyChanged += OnDestinationPropertyChanged;
                _dbDevice.Owner = device.Owner;
                // Each occupied slot gets a new device built from just the slot device's
                // classifier, so it matches the type but takes no values from the live slot
                // device; empty slots stay empty.
                foreach (var slot in device.Slots)
                {
                    if (slot.Device != null)
                    {
                        var newDevice = _provider.CreateBasicDevice(slot.Device.Classifier);
                        // Slot devices share the top-level owner copied from the live device just
                        // above.
                        newDevice.Owner = _dbDevice.Owner;
                        // Uses the same slot number on the new device, so the basic device must
                        // expose every slot number that the source device has occupied.
                        _dbDevice.Slot(slot.Number).Device = newDevice;
                    }
                }
                _isInitialised = true;
            }
        }

        public void ConnectWithConfiguration(IDeviceConfiguration configuration)
        {
            // A configuration without a classifier is rejected the same way as a null
            // configuration, and both report the parameter name "configuration".
            if (configuration == null || configuration.Classifier == null)
            {
                throw new ArgumentNullException("configuration");
            }
            if (_isInitialised == true)
            {
                throw new System.InvalidOperationException("ParameterManager already initialised");
            }
            _dbDevice = _provider.CreateBasicDevice(configuration);
            _dbDevice
              .PropertyChanged += OnPropertyChanged;
            _dbDevice.ConfigurationStateChanged += OnConfigurationStateChanged;
            _dbDevice.OnlineStateChanged += OnOnlineStateChanged;
            _dbDevice.DestinationPropertyChanged += OnDestinationPropertyChanged;
            _isInitialised = true;
        }

        public string OverrideFile
        {
            get
            {
                // Override files are not supported, so reading this property always throws.
                throw new NotSupportedException();
            }
        }

        public IDevice Device
        {
            get
            {
                // Returns null before any Connect has finished, even if OpenValueProvider has
                // already created a device.
                return _isInitialised == true ? _dbDevice : null;
            }
        }

        public string Help
        {
            get
            {
                return _dbDevice.Help;
            }
        }

        public string ParameterReferenceGuide
        {
            get
            {
                return _dbDevice.ParameterReferenceGuide;
            }
        }

        public ulong SerialNumber
        {
            get
            {
                return _dbDevice.SerialNumber;
            }
        }

        public int SlotNumber
        {
            get
            {
                return _dbDevice.SlotNumber;
            }
        }

        public string DisplayName
        {
            get
            {
                return _dbDevice.DisplayName;
            }
            set
            {
                // The setter raises PropertyChanged itself with the name "DisplayName", which
                // RaisePropertyChanged gets from CallerMemberName.
                _dbDevice.DisplayName = value;
                RaisePropertyChanged();
            }
        }

        public int FirmwareVersion
        {
            get
            {
                return _dbDevice.FirmwareVersion;
            }
        }

        public string MetaData
        {
            get { return _dbDevice.MetaData; }
        }

        public string Image
        {
            get { return _dbDevice.Image; }
        }

        public void CloseValueProvider()
        {
            _dbDevice.CloseValueProvider();
        }

        public bool Default(IEnum region, DefaultScope scope)
        {
            return _dbDevice.Default(region, scope);
        }

        public IEnumerable<IEnum> Languages
        {
            get { return _dbDevice.Languages; }
        }

        public IEnumerable<IModel> Models
        {
            get { return _dbDevice.Models; }
        }

        public IEnumerable<IMode> Modes
        {
            get { return _dbDevice.Modes; }
        }

        public IEnumerable<IVersion> Versions
        {
            get { return _dbDevice.Versions; }
        }

        /// <summary>
        /// When connected, the provider is opened on the existing device. Otherwise a device is
        /// built from the provider, but it is not subscribed to and _isInitialised stays false, so
        /// Device still returns null and a later Connect is still accepted.
        /// </summary>
        public void OpenValueProvider(IValueProvider valueProvider)
        {
            if (_isInitialised == true)
            {
                _dbDevice.OpenValueProvider(valueProvider);
            }
            else
            {
                _dbDevice = _provider.CreateBasicDevice(valueProvider);
            }

            // As in Connect(IValueProvider), the owner is replaced only for file-slot data.
            if (valueProvider is IFileSlotData)
            {
                _dbDevice.Owner = (valueProvider as IFileSlotData).Owner;
            }
        }

        public IEnumerable<IRegion> Regions
        {
            get { return _dbDevice.Regions; }
        }

        public bool Reset()
        {
            return _dbDevice.Reset();
        }

        public bool SaveToValueProvider(bool force = true)
        {
            return _dbDevice.SaveToValueProvider(force);
        }

        public IValueProvider ValueProvider
        {
            get { return _dbDevice.ValueProvider; }
        }

        public bool ResetOptions()
        {
            return _dbDevice.ResetOptions();
        }

        public void DetachValueProvider()
        {
            _dbDevice.DetachValueProvider();
        }

        public OnlineState OnlineState
        {
            get { return _dbDevice.OnlineState; }
        }

        public bool IsOnline => _dbDevice.IsOnline;

        public string GetDiagnosticsIdentifier() => _dbDevice.GetDiagnosticsIdentifier();

        public event OnlineStateChanged OnlineStateChanged;
        /// <summary>
        /// Ignores the state argument from the device and reads the device's current OnlineState at
        /// relay time.
        /// </summary>
        private void OnOnlineStateChanged(object sender, OnlineState state)
        {
            // Copying to a local means a subscriber removed between the null check and the call
            // cannot cause a null invocation.
            var handler = OnlineStateChanged;
            if (handler != null)
            {
                // relay event to our caller using self as sender
                handler(this, _dbDevice.OnlineState);
            }
        }

        public event EventHandler DestinationPropertyChanged;
        /// <summary>
        /// Passes the device's args through unchanged and replaces only the sender.
        /// </summary>
        private void OnDestinationPropertyChanged(object sender, EventArgs args)
        {
            var handler = DestinationPropertyChanged;
            if (handler != null)
            {
                // relay event to our caller using self as sender
                handler(this, args);
            }
        }

        public void ResetModifiedByUser()
        {
            _dbDevice.ResetModifiedByUser();
        }

        public bool IsModifiedByUser
        {
            get { return _dbDevice.IsModifiedByUser; }
        }

        public object Owner
        {
            get
            {
                return _dbDevice.Owner;
            }
            set
            {
                _dbDevice.Owner = value;
            }
        }

        public void GenerateFile(GeneratedFileType fileType, DeviceScope scope, string path)
        {
            _dbDevice.GenerateFile(fileType, scope, path);
        }

        public void UpdateCustomMenus(IFileValueProvider valueProvider)
        {
            _dbDevice.UpdateCustomMenus(valueProvider);
        }

        public event ConfigurationStateChanged ConfigurationStateChanged;
        /// <summary>
        /// This event carries no sender, so the state is simply passed on to our own subscribers.
        /// </summary>
        private void OnConfigurationStateChanged(ConfigurationState state)
        {
            var handler = ConfigurationStateChanged;
            if (handler != null)
            {
                handler(state);
            }
        }

        public ConfigurationState ConfigurationState
        {
            get {
                return
                  _dbDevice.ConfigurationState;
            }
        }

        public IClassifier Classifier
        {
            get
            {
                return
                  _dbDevice.Classifier;
            }
        }

        public IEnum Language
        {
            get
            {
                return
                  _dbDevice.Language;
            }
            set
            {
                _dbDevice.Language = value;
            }
        }

        public IMode Mode
        {
            get
            {
                return
                  _dbDevice.Mode;
            }
            set
            {
                _dbDevice.Mode = value;
            }
        }

        public IModel Model
        {
            get
            {
                return
                  _dbDevice.Model;
            }
            set
            {
                _dbDevice.Model = value;
            }
        }

        public IRegion Region
        {
            get
            {
                return
                  _dbDevice.Region;
            }
            set
            {
                _dbDevice.Region = value;
            }
        }

        public IVersion Version
        {
            get
            {
                return
                  _dbDevice.Version;
            }
            set
            {
                _dbDevice.Version = value;
            }
        }

        public DeviceType Type
        {
            get
            {
                return
                  _dbDevice.Type;
            }
        }

        public bool SetMode(IEnum mode, IEnum region, DefaultScope scope)
        {
            return _dbDevice.SetMode(mode, region, scope);
        }

        public ISlot Slot(int slotNumber)
        {
            return _dbDevice.Slot(slotNumber);
        }

        public IEnumerable<ISlot> Slots
        {
            get { return _dbDevice.Slots; }
        }

        public void ClearMonitoring(Object user)
        {
            _dbDevice.ClearMonitoring(user);
        }

        public IMenu Menu(string menuName)
        {
            return _dbDevice.Menu(menuName);
        }

        public IMenu Menu(int menuNumber)
        {
            return _dbDevice.Menu(menuNumber);
        }

        public IEnumerable<string> MenuNames
        {
            get { return _dbDevice.MenuNames; }
        }

        public IEnumerable<int> MenuNumbers
        {
            get { return _dbDevice.MenuNumbers; }
        }

        public IEnumerable<IMenu> Menus
        {
            get { return _dbDevice.Menus; }
        }

        public IMenu this[string menuName]
        {
            // Both single-key indexers go through Menu, so they behave exactly like the matching
            // Menu overloads.
            get { return this.Menu(menuName); }
        }

        public IMenu this[int menuNumber]
        {
            get
            {
                return this.Menu(menuNumber);
            }
        }

        public IEnumerable<IParameter> ParameterSearch(string searchString)
        {
            return _dbDevice.ParameterSearch(searchString);
        }

        public IParameter Parameter(int menuNumber, int parameterNumber)
        {
            return _dbDevice.Parameter(menuNumber, parameterNumber);
        }

        public IEnumerable<IParameter> Parameters
        {
            get { return _dbDevice.Parameters; }
        }

        /// <summary>
        /// Unlike Parameter(int, int), this indexer returns null when the lookup fails. That
        /// includes an InvalidCastException when the device does not implement
        /// IDeviceParameterAccessor.
        /// </summary>
        public IParameter this[int menuNumber, int parameterNumber]
        {
            get
            {
                try
                {
                  return ((IDeviceParameterAccessor)_dbDevice)[menuNumber, parameterNumber];
                }
                catch (Exception)
                {
                  return null;
                }
            }
        }

        public IParameter Parameter(string parameterName)
        {
            return _dbDevice.Parameter(parameterName);
        }

        public IEnumerable<IProperty> Properties
        {
          get { return _dbDevice.Properties; }
        }

        public IProperty Property(string name)
        {
          return _dbDevice.Property(name);
        }

        /// <summary>
        /// Subscribers are registered under the event name "PropertyChanged" and held through the
        /// weak event manager, so this manager does not keep them alive.
        /// </summary>
        readonly WeakEventManager WeakEventManager = new WeakEventManager();
        public event PropertyChangedEventHandler PropertyChanged
        {
          add { WeakEventManager.AddEventHandler(value, "PropertyChanged"); }
          remove { WeakEventManager.RemoveEventHandler(value, "PropertyChanged"); }
        }
        /// <summary>
        /// With no argument, CallerMemberName fills in the calling member's name, for example
        /// "DisplayName" from that setter.
        /// </summary>
        private void RaisePropertyChanged(
            [System.Runtime.CompilerServices.CallerMemberName]string propertyName = "")
        {
          // The object array is the argument list for each handler: this manager as sender, then
          // the event args.
          WeakEventManager.HandleEvent("PropertyChanged", new object[] { this, new PropertyChangedEventArgs(propertyName) });
        }

        /// <summary>
        /// Relays the device's notifications under the same property name, but with this manager as
        /// sender.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
          RaisePropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Does nothing when no device was ever created. Unsubscribing first stops the device's
        /// teardown from raising events back through this manager.
        /// </summary>
        public void Dispose()
        {
            if (_dbDevice != null)
            {
                // Removes exactly the four handlers that the connecting methods attach, in the
                // same set.
                _dbDevice.PropertyChanged -= OnPropertyChanged;
                _dbDevice.ConfigurationStateChanged -= OnConfigurationStateChanged;
                _dbDevice.OnlineStateChanged -= OnOnlineStateChanged;
                _dbDevice.DestinationPropertyChanged -= OnDestinationPropertyChanged;
                _dbDevice.Dispose();
            }
        }

        public ValueStatusList SetValues(IDictionary<IParameter, PValue> parametersAndValues)
        {
            return _dbDevice.SetValues(parametersAndValues);
        }

        public IEnumerable<PValue> GetValues(IEnumerable<IParameter> parameters)
        {
            return _dbDevice.GetValues(parameters);
        }

        public bool RequestValues(IEnumerable<IParameter> parameters)
        {
            return _dbDevice.RequestValues(parameters);
        }

        /// <summary>
        /// Unlike the other events, handlers are attached directly to the wrapped device, so they
        /// see the device as sender, and adding one before a connection fails on the null device.
        /// </summary>
        public event RequestValuesEvent RequestValuesComplete
        {
            add
            {
                _dbDevice.RequestValuesComplete += value;
            }
            remove
            {
                _dbDevice.RequestValuesComplete -= value;
            }
        }

    }
}
