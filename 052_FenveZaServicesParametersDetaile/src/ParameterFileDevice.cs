/*
 * Wraps a parameter file's slot data as a device-like object: identity, value and property calls
 * are forwarded to the held IFileSlotData, while the parameter list and menus are kept locally.
 * When the slot has a classifier, a container-supplied parameter manager is connected and each
 * file parameter is swapped for the manager's one with the same menu and number. Without a
 * classifier, the file's own parameters are exposed directly. The slot data's add and remove
 * events keep the local list and menu accessor in step and are re-raised here. Dispose, or
 * replacing ParameterFile, undoes this setup.
 */
using FenveZa.Core;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Slots;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Services.Parameters.DetailedParameterFile
{
    public class ParameterFileDevice : IFileSlotData, IParameterManagerProvider
    {
        /// <summary>
        /// Obtained from the container in InitParameterManager and disposed by Dispose or when the
        /// parameter file is replaced.
        /// </summary>
        protected IParameterManager _parameterManager;
        /// <summary>
        /// Local list exposed through Parameters; when null, Parameters falls back to the slot
        /// data's own list.
        /// </summary>
        protected List<IParameter> _parameters;
        /// <summary>
        /// True only when InitParameterManager found a classifier and connected the manager;
        /// decides whether file parameters are swapped for manager ones.
        /// </summary>
        protected bool _parameterManagerConnected;

        /// <summary>
        /// Answers menu lookups by name or number over the current parameter list, so it is
        /// requeried or rebuilt whenever that list changes.
        /// </summary>
        MenuAccessor _menuAccessor;

        /// <summary>
        /// Target of nearly every forwarded member, most of which read it without a null check.
        /// </summary>
        protected IFileSlotData _slotData;

        IParameterFile _parameterFile;
        public IParameterFile ParameterFile
        {
            get { return _parameterFile; }
            protected set
            {
                // Teardown runs only when an existing file is replaced by a different value, null
                // included; a first assignment or the same file just stores the value.
                if (_parameterFile != null && _parameterFile != value)
                {
                    // Handlers are removed before _slotData is cleared, because unhooking needs
                    // the slot data instance.
                    UnhookAddRemoveEvents();
                    _slotData = null;
                    _menuAccessor = null;
                    _parameters = null;

                    _parameterManager.Dispose();
                    _parameterManager = null;
                }

                _parameterFile = value;
            }
        }

        public int SlotNumber
        {
            get { return _slotData.SlotNumber; }
        }

        public object Owner
        {
            get { return _slotData.Owner; }
            set { _slotData.Owner = value; }
        }

        public ParameterSerialisationOptions ParameterSerialisationOptions
        {
            get;
            set;
        }


        /// <summary>
        /// Leaves every field unset, so the forwarding members and lookups have nothing to act on
        /// until _slotData is assigned and the setup methods run.
        /// </summary>
        public ParameterFileDevice()
        {
        }

        public ParameterFileDevice(IFileSlotData slotData)
        {
            // Creating the list first makes the MenuAccessor built inside InitParameterManager
            // wrap this empty list; BuildParameterList then replaces both.
            _parameters = new List<IParameter>();
            _slotData = slotData;
            InitParameterManager();
            BuildParameterList();
            // Hooking up last means slot events only ever reach a fully built list and menu
            // accessor.
            HookupAddRemoveEvents();
        }

        /// <summary>
        /// An already held manager is reused, so a repeat call only reconnects it; the result
        /// reports whether a classifier allowed a connection.
        /// </summary>
        protected bool InitParameterManager(FenveZa.Devices.IDevice device = null)
        {
            if (_parameterManager == null)
            {
                _parameterManager = IoC.GetInstance<IParameterManager>();
            }

            // Without a classifier nothing is connected and false is returned, which makes
            // BuildParameterList expose the file's own parameters.
            if (_slotData.Classifier != null)
            {
                _menuAccessor = new MenuAccessor(Parameters);

                // Slot 0 connects to the optional device, or to the slot data when none is passed;
                // other slots connect by classifier and also open the slot data as a value
                // provider.
                if (SlotNumber == 0)
                {
                    if (device != null)
                    {
                        _parameterManager.Connect(device);
                    }
                    else
                    {
                        _parameterManager.Connect(_slotData);
                    }
                }
                else
                {
                    _parameterManager.Connect(_slotData.Classifier);
                    _parameterManager.OpenValueProvider(_slotData);
                }
                _parameterManagerConnected = true;
            }
            else
            {
                _parameterManagerConnected = false;
            }

            return _parameterManagerConnected;
        }

        protected void BuildParameterList()
        {
            if (!_parameterManagerConnected)  // will only happen on a parameter file deserialized
            {
                // Nulling the list makes Parameters return the slot data's list, and the menu
                // accessor is built over that.
                _parameters = null;
                _menuAccessor = new MenuAccessor(Parameters);
                return;
            }
            // Build this._parameters
            // Go through the list in parameter file and replace them with Parameter Manager lists
            _parameters = new List<IParameter>();
            foreach (IParameter parameter in _slotData.Parameters)
            {
                // Example: for a file parameter at menu 3, number 7, the manager's parameter at 3,
                // 7 takes its place if found; otherwise the file's own object is kept with its
                // caption set to the not-available text.
                IParameter repl = _parameterManager.Parameter(parameter.MenuNumber, parameter.Number);
                if (repl == null)
                {
                    parameter.Caption = Strings.SR.CaptionNotAvailable;
                }
                _parameters.Add(repl ?? parameter);
            }

            // initialise this._menuAccessor.
            // relies on MenuAccessor being created with a reference to this._parameters
            _menuAccessor = new MenuAccessor(_parameters);
        }

        #region IFileSlotData Members
        /// <summary>
        /// Identity and communication settings live on the slot data; these members only forward
        /// reads and writes.
        /// </summary>
        public ulong SerialNumber
        {
            get
            {
                return _slotData.SerialNumber;
            }
            set
            {
                _slotData.SerialNumber = value;
            }
        }

        public int FirmwareVersion
        {
            get
            {
                return _slotData.FirmwareVersion;
            }
            set
            {
                _slotData.FirmwareVersion = value;
            }
        }

        public bool IsModifiedByUser
        {
            get
            {
                return _slotData.IsModifiedByUser;
            }
        }

        public bool ParameterValuesAreRaw
        {
            get
            {
                return _slotData.ParameterValuesAreRaw;
            }
            set
            {
                _slotData.ParameterValuesAreRaw = value;
            }
        }

        public FenveZa.Connection.CommsAddress CommsAddress
        {
            get
            {
                return _slotData.CommsAddress;
            }
            set
            {
                _slotData.CommsAddress = value;
            }
        }

        public int CommsBaudRate
        {
            get
            {
                return _slotData.CommsBaudRate;
            }
            set
            {
                _slotData.CommsBaudRate = value;
            }
        }

        public string DisplayName
        {
            get
            {
                // A non-empty slot name wins; an empty one falls back to the manager's display
                // name when connected, otherwise to an empty string.
                if (!string.IsNullOrEmpty(_slotData.DisplayName))
                {
                    return _slotData.DisplayName;
                }

                if (_parameterManagerConnected)
                {
                    return _parameterManager.DisplayName;
                }

                return string.Empty;
            }

            set
            {
                _slotData.DisplayName = value;
            }
        }

        public void ResetModifiedByUser()
        {
            _slotData.ResetModifiedByUser();
        }

        public void SetModelString(string model, long value, int multiplier)
        {
            _slotData.SetModelString(model, value, multiplier);
        }
        #endregion

        #region IParameterManagerProvider Members
        public FenveZa.Services.Devices.Parameters.IParameterManager ParameterManager
        {
            get { return _parameterManager; }
        }
        #endregion

        #region IMenuAccessor Members
        public FenveZa.Menus.IMenu Menu(string menuName)
        {
            return _menuAccessor[menuName];
        }

        public FenveZa.Menus.IMenu Menu(int menuNumber)
        {
            return _menuAccessor[menuNumber];
        }

        public IEnumerable<string> MenuNames
        {
            get { return _menuAccessor.MenuNames; }
        }

        public IEnumerable<int> MenuNumbers
        {
            get { return _menuAccessor.MenuNumbers; }
        }

        public IEnumerable<FenveZa.Menus.IMenu> Menus
        {
            get { return _menuAccessor.Menus; }
        }

        public FenveZa.Menus.IMenu this[string menuName]
        {
            get { return _menuAccessor[menuName]; }
        }

        public FenveZa.Menus.IMenu this[int menuNumber]
        {
            get { return _menuAccessor[menuNumber]; }
        }
        #endregion

        #region IParameters members
        public IParameter Parameter(string menuName, string parameterName)
        {
            // Returns null when no menu has that name; otherwise the menu resolves the parameter
            // name.
            IMenu menu = _menuAccessor.Menu(menuName);
            if (menu == null)
            {
                return null;
            }
            return menu.Parameter(parameterName);
        }

        public IParameter Parameter(int menuNumber, int parameterNumber)
        {
            // Linear scan of Parameters, so it searches the manager-substituted list when
            // connected and the slot data's list otherwise; the first match is returned, or null.
            return this.Parameters.FirstOrDefault(p => p.MenuNumber == menuNumber && p.Number == parameterNumber);
        }

        public IEnumerable<IParameter> ParameterSearch(string searchString)
        {
            // Text search always throws NotSupportedException.
            throw new NotSupportedException();
        }

        public IEnumerable<IParameter> Parameters
        {
            get { return this._parameters ?? _slotData?.Parameters; }
        }

        public IParameter this[string menuName, string parameterName]
        {
            get { return this.Parameter(menuName, parameterName); }
        }

        public IParameter this[int menuNumber, int parameterNumber]
        {
            get { return this.Parameter(menuNumber, parameterNumber); }
        }

        public IParameter Parameter(string parameterName)
        {
            // Lookup by parameter name alone always throws; the menu-and-name overload is the
            // supported path.
            throw new NotSupportedException();
        }

        public void AddParameter(FenveZa.Parameters.IParameter parameter)
        {
            // Additions go to the slot data; the local list learns of them only through the
            // ParameterAdded handler below.
            _slotData.AddParameter(parameter);
        }

        public void AddParameter(int menu, int parameter, PValue value)
        {
            _slotData.AddParameter(menu, parameter, value);
        }

        public void Clear()
        {
            // The local list is emptied and the menu accessor requeried with it before the slot
            // data itself is cleared through its IFileValueProvider interface.
            _parameters.Clear();
            _menuAccessor.Requery(this._parameters);
            ((IFileValueProvider)_slotData).Clear();
        }

        public void AddMenu(FenveZa.Menus.IMenu menu)
        {
            _slotData.AddMenu(menu);
        }

        public void ClearMenu(int menuNumber)
        {
            _slotData.ClearMenu(menuNumber);
        }

        /// <summary>
        /// Raised after the local list is updated, with this object as sender and the slot data's
        /// original arguments.
        /// </summary>
        public event EventHandler<ParameterAddedArgs> ParameterAdded;
        public event EventHandler<ParameterRemovedArgs> ParameterRemoved;

        public void RemoveParameter(IParameter parameter)
        {
            _slotData.RemoveParameter(parameter);
        }

        public void RemoveParameter(int Menu, int Parameter)
        {
            _slotData.RemoveParameter(Menu, Parameter);
        }

        public void AddParameters(IEnumerable<IParameter> parameters)
        {
            _slotData.AddParameters(parameters);
        }
        #endregion

        #region IDeviceConfiguration Members
        public event FenveZa.Devices.ConfigurationStateChanged ConfigurationStateChanged;

        public FenveZa.Devices.ConfigurationState ConfigurationState
        {
            get { return _slotData.ConfigurationState; }
        }

        public bool SetMode(FenveZa.Parameters.IEnum mode, FenveZa.Parameters.IEnum region, FenveZa.Devices.DefaultScope scope)
        {
            return _slotData.SetMode(mode, region, scope);
        }

        public FenveZa.Devices.IClassifier Classifier
        {
            get
            {
                return _slotData.Classifier;
            }
            set
            {
                // Setting the classifier always throws; its value comes only from the slot data.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Explicit interface member that routes to the public Model property, which forwards to
        /// the slot data.
        /// </summary>
        FenveZa.Devices.IModel FenveZa.Devices.IDeviceConfiguration.Model
        {
            get
            {
                return Model;
            }
            set
            {
                Model = value;
            }
        }

        public FenveZa.Parameters.IEnum Language
        {
            get
            {
                return _slotData.Language;
            }
            set
            {
                _slotData.Language = value;
            }
        }

        public FenveZa.Devices.IMode Mode
        {
            get
            {
                return _slotData.Mode;
            }
            set
            {
                _slotData.Mode = value;
            }
        }

        public FenveZa.Devices.IModel Model
        {
            get
            {
                return _slotData.Model;
            }
            set
            {
                _slotData.Model = value;
            }
        }

        public FenveZa.Devices.IRegion Region
        {
            get
            {
                return _slotData.Region;
            }
            set
            {
                _slotData.Region = value;
            }
        }

        public FenveZa.Devices.IVersion Version
        {
            get
            {
                return _slotData.Version;
            }
            set
            {
                _slotData.Version = value;
            }
        }

        public FenveZa.Devices.DeviceType Type
        {
            get { return _slotData.Type; }
        }

        public string GetDiagnosticsIdentifier() => _slotData.GetDiagnosticsIdentifier();



        #endregion

        #region Events and Event Handling
        protected void HookupAddRemoveEvents()
        {
            // Connects the slot data's add and remove events to the handlers that keep the local
            // list in step.
            _slotData.ParameterAdded += new EventHandler<ParameterAddedArgs>(OnParameterFileParameterAdded);
            _slotData.ParameterRemoved += new EventHandler<ParameterRemovedArgs>(OnParameterFileParameterRemoved);
        }
        protected void UnhookAddRemoveEvents()
        {
            // Delegates compare equal by target and method, so these new delegate instances detach
            // the handlers added in HookupAddRemoveEvents.
            _slotData.ParameterAdded -= new EventHandler<ParameterAddedArgs>(OnParameterFileParameterAdded);
            _slotData.ParameterRemoved -= new EventHandler<ParameterRemovedArgs>(OnParameterFileParameterRemoved);
        }

        /// <summary>
        /// The parameter was added ouside of this class
        /// </summary>
        private void OnParameterFileParameterAdded(object sender, ParameterAddedArgs e)
        {
            // A single Parameter takes precedence; the Parameters collection is used only when it
            // is null.
            if (e.Parameter != null)
            {
                AddParameterToFilteredList(e.Parameter);
            }
            else if (e.Parameters != null)
            {
                foreach (IParameter Parameter in e.Parameters)
                {
                    AddParameterToFilteredList(Parameter);
                }
            }

            // Subscribers are told after the local list and menus change, so they can query this
            // object for the new entries.
            if (ParameterAdded != null)
            {
                ParameterAdded(this, e);
            }
        }

        /// <summary>
        /// The parameter was removed outside this class
        /// </summary>
        private void OnParameterFileParameterRemoved(object sender, ParameterRemovedArgs e)
        {
            // Matched by menu and number, not by reference, because the local list may hold the
            // manager's replacement rather than the object the file removed.
            IParameter parameter = this[e.Parameter.MenuNumber, e.Parameter.Number];
            if (parameter != null)
            {
                _parameters.Remove(parameter);
            }

            if (ParameterRemoved != null)
            {
                ParameterRemoved(this, e);
            }
        }

        private void AddParameterToFilteredList(IParameter Parameter)
        {
            // When connected, the manager's matching parameter is added, with the file parameter's
            // caption copied onto it.
            if (_parameterManagerConnected)
            {
                IParameter paramMan = null;
                // If the manager has no match, setting Caption on the null result throws, the
                // exception is swallowed and paramMan stays null, so the file's own parameter is
                // added instead.
                try
                {
                    paramMan = _parameterManager.Parameter(Parameter.MenuNumber, Parameter.Number);
                    paramMan.Caption = Parameter.Caption;
                }
                catch (Exception)
                {
                }
                if (paramMan != null)
                {
                    _parameters.Add(paramMan);
                }
                else
                {
                    _parameters.Add(Parameter);
                }
            }
            else if (_parameters != null)
            {
                // Unconnected with a local list present, the parameter is added as is; with a null
                // list, Parameters already reads the slot data's list.
                _parameters.Add(Parameter);
            }

            if (_menuAccessor != null)
            {
                // Requery keeps menu lookups in step with whatever Parameters now returns.
                _menuAccessor.Requery(this.Parameters);
            }
        }

        internal void AddAllParametersFromPM()
        {
            // Does nothing unless a manager exists and is connected.
            if (_parameterManager != null && _parameterManagerConnected)
            {
                // Unhooking stops the handler from appending each manager parameter as the slot
                // data receives it; BuildParameterList then rebuilds the list once from the slot
                // data before the handlers are reattached.
                this.UnhookAddRemoveEvents();
                _parameters.Clear();
                AddParameters(_parameterManager.Parameters);
                this.BuildParameterList();
                this.HookupAddRemoveEvents();
            }
        }
        #endregion

        #region IValueProvider Members
        public PValue GetValue(int menuNumber, int parameterNumber)
        {
            // Value reads, requests and writes pass straight to the slot data with no local
            // caching.
            return _slotData.GetValue(menuNumber, parameterNumber);
        }

        public ValueList GetValues(IEnumerable<ParameterNumber> parameters)
        {
            return _slotData.GetValues(parameters);
        }

        public event FenveZa.Parameters.Values.ParameterValueRequest ParameterValueReturn;
        public event FenveZa.Parameters.Values.ParameterValuesRequest ParameterValuesReturn;

        public bool RequestValue(int menuNumber, int parameterNumber)
        {
            return _slotData.RequestValue(menuNumber, parameterNumber);
        }

        public bool RequestValues(IEnumerable<ParameterNumber> parameters)
        {
            return _slotData.RequestValues(parameters);
        }

        public ValueStatus SetValue(int menuNumber, int parameterNumber, PValue value)
        {
            return _slotData.SetValue(menuNumber, parameterNumber, value);
        }

        public ValueStatusList SetValues(IDictionary<ParameterNumber, PValue> values)
        {
            return _slotData.SetValues(values);
        }

        public IValueProvider GetSlotValueProvider(int slotNumber)
        {
            return _slotData.GetSlotValueProvider(slotNumber);
        }
        #endregion

        public bool State
        {
            get { return _slotData.State; }
        }

        public ValueStatusList SetValues(IDictionary<FenveZa.Parameters.IParameter, PValue> parametersAndValues)
        {
            return _slotData.SetValues(parametersAndValues);
        }

        public IEnumerable<PValue> GetValues(IEnumerable<FenveZa.Parameters.IParameter> parameters)
        {
            return _slotData.GetValues(parameters);
        }

        public bool RequestValues(IEnumerable<FenveZa.Parameters.IParameter> parameters)
        {
            return _slotData.RequestValues(parameters);
        }

        public event RequestValuesEvent RequestValuesComplete
        {
            add
            {
                // Handlers are attached to the slot data's own event rather than stored here, so
                // they receive whatever the slot data raises.
                _slotData.RequestValuesComplete += value;
            }
            remove
            {
                _slotData.RequestValuesComplete -= value;
            }
        }

        public bool HasProperty(string name)
        {
            // Property collection access forwards unchanged to the slot data.
            return _slotData.HasProperty(name);
        }

        public string GetPropertyValue(string name)
        {
            return _slotData.GetPropertyValue(name);
        }

        public string GetPropertyValue(string name, string defaultValue)
        {
            return _slotData.GetPropertyValue(name, defaultValue);
        }

        public FenveZa.PropertyCollection.PropertyItem GetProperty(string name)
        {
            return _slotData.GetProperty(name);
        }

        public IEnumerable<FenveZa.PropertyCollection.PropertyItem> PropertyCollection
        {
            get { return _slotData.PropertyCollection; }
        }

        public bool RemoveProperty(string name)
        {
            return _slotData.RemoveProperty(name);
        }

        public void SetProperty(FenveZa.PropertyCollection.PropertyItem item)
        {
            _slotData.SetProperty(item);
        }

        public void SetProperty(string name, string value, bool persistant)
        {
            _slotData.SetProperty(name, value, persistant);
        }

        public void SetProperty(string name, string value)
        {
            _slotData.SetProperty(name, value);
        }

        #region IDisposable Members
        public void Dispose()
        {
            // Mirrors the teardown in the ParameterFile setter: unhook while the slot data is
            // still held, drop the references, then dispose the manager.
            UnhookAddRemoveEvents();
            _slotData = null;
            _menuAccessor = null;
            _parameters = null;

            _parameterManager.Dispose();
            _parameterManager = null;
        }
        #endregion
    }
}
