/*
 * Shared base for a device menu: holds the menu's properties, a map from parameter numbers to
 * names, and its parameters by name, and passes value traffic through the owning Device.
 * Subclasses supply Parameter(name, create), and every public lookup goes through it, including
 * Parameters, Parameter(int) and both indexers. SetValues, GetValues and RequestValues split the
 * given parameters into batches of Device.CommsBufferSize and hand each batch to the Device.
 * Caption and Keypad store an override only when it differs from the base value, and mirror it to
 * the file menu when the device has a file value provider. PropertyChanged and
 * RequestValuesComplete subscriptions share one lock.
 */
using FenveZa.Common.Devices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Menus;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.Parameters;


namespace FenveZa.DeviceSupport.Devices
{
    using FenveZa.Common.Devices;
    using FenveZa.Devices;
    using NLog;

    internal abstract class MenuBase : IMenu, IMenuParameterAccessor, IParameterBlockValues, IPropertyAccessor, INotifyPropertyChanged, IDisposable
    {
        protected static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Serializes adding and removing handlers for PropertyChanged and RequestValuesComplete;
        /// it is not taken when the dictionaries are read or changed.
        /// </summary>
        private readonly object _objectLock = new object();
        /// <summary>
        /// Only lets Dispose(bool) run its body once; nothing else here reads it.
        /// </summary>
        private bool _disposed;

        #region Protected

        /// <summary>
        /// A new menu starts with Number 0, which ClearParameters and TestForNullParametersRequired
        /// test for and which ReattachMonitoring skips. Device and DatabaseDevice both start as the
        /// given device.
        /// </summary>
        protected MenuBase(Device device)
        {
            Type = 0;
            Number = 0;
            // Goes through the Identifier setter: "" splits into one part, fails to parse, and is
            // stored as is.
            Identifier = "";
            Device = device;
            DatabaseDevice = device;

            IsModifiedByUser = false;

            PropertiesDictionary = new Dictionary<string, IProperty>();
            ParameterNamesDictionary = new Dictionary<int, string>();
            ParametersDictionary = new Dictionary<string, IParameter>();
            GroupsList = new List<IGroup>();
        }

        internal Device Device { get; set; }

        internal Device DatabaseDevice { get; set; }

        protected IDictionary<string, IProperty> PropertiesDictionary { get; set; }

        /// <summary>
        /// Parameters, ParameterNames, ParameterNumbers and Parameter(int) reach parameters only
        /// through the names listed here.
        /// </summary>
        protected IDictionary<int, string> ParameterNamesDictionary { get; set; }

        protected IDictionary<string, IParameter> ParametersDictionary { get; set; }

        protected IList<IGroup> GroupsList { get; set; }

        // may have blocked unsubscription events previously -  use this to release
        protected void Unsubscribe()
        {
            // Detaches this menu's RaisePropertyChanged from every string, translatable-string and
            // file property. The translatable-string and file properties also lose their handler
            // on the device's ConfigurationPropertyChanged, while other property kinds stay
            // attached.
            foreach (var propertyDefinition in PropertiesDictionary.Values)
            {
                if (propertyDefinition is StringProperty)
                {
                    propertyDefinition.PropertyChanged -= RaisePropertyChanged;
                }
                else if (propertyDefinition is TranslatableStringProperty)
                {
                    propertyDefinition.PropertyChanged -= RaisePropertyChanged;
                    this.Device.ConfigurationPropertyChanged -= (propertyDefinition as TranslatableStringProperty).RaisePropertyChanged;
                }
                else if (propertyDefinition is FileProperty)
                {
                    propertyDefinition.PropertyChanged -= RaisePropertyChanged;
                    this.Device.ConfigurationPropertyChanged -= (propertyDefinition as FileProperty).RaisePropertyChanged;
                }
            }
            // Disposes each parameter that is IDisposable. An IndexOutOfRangeException raised
            // while enumerating is logged instead of thrown, and the parameters after that point
            // are not disposed.
            try
            {
                foreach (IDisposable p in ParametersDictionary.Values.OfType<IDisposable>())
                {
                    p.Dispose();
                }
            }
            catch (IndexOutOfRangeException ex)
            {
                Log.Error(ex, "ParametersDictionary is corrupted");
            }
        }

        protected int NumberOfParameters
        {
            get
            {
                // Read from the NumberOfParameters property. It is 0 when the menu has no such
                // property or the property is not a constant-value property.
                var numberOfParametersValue = Property("NumberOfParameters") as IConstantValueProperty;
                return numberOfParametersValue == null ? 0 : numberOfParametersValue.Value.AsInt;
            }

        }

        internal void DefaultCurrentValues()
        {
            // Only ParameterBase instances are defaulted. Parameters resolves each listed name
            // with create set to true, so the lookup may build parameters first.
            foreach (var parameter in Parameters.OfType<ParameterBase>())
            {
                parameter.DefaultCurrentValue();
            }
        }

        internal void DefaultModelDependentValues()
        {
            foreach (var parameter in Parameters.OfType<ParameterBase>())
            {
                parameter.DefaultModelDependentValue();
            }
        }

        internal void ReattachMonitoring()
        {
            // Menus numbered 0 or below are skipped. The lookup passes create as false, unlike the
            // public accessors.
            if (Number <= 0)
            {
                return;
            }

            foreach (var p in ParameterNames.Select(name => Parameter(name, false)).OfType<ParameterBase>())
            {
                p.ReattachMonitoring();
            }
        }

        internal bool TestForNullParametersRequired
        {
            // True only for menu 0, the same test ClearParameters uses.
            get { return Number == 0; }
        }

        internal void ClearParameters()
        {
            // Only menu 0 clears its stored parameters; on other menus this call does nothing. The
            // number-to-name map is kept either way.
            if(Number == 0)
            ParametersDictionary.Clear();
        }

        internal void InvalidateIdentifiers()
        {
            // Sets Identifier to null on every stored ParameterBase, leaving the name and number
            // maps as they are.
            foreach (var p in ParametersDictionary.Values.OfType<ParameterBase>())
            {
                p.Identifier = null;
            }
        }

        /// <summary>
        /// Re-raises a property's change as this menu's PropertyChanged, with the menu as sender
        /// and the same event args. This is the handler Unsubscribe detaches.
        /// </summary>
        protected void RaisePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropertyChangedEvent != null)
                PropertyChangedEvent(this, e);
        }

        public override string ToString()
        {
            // Because this returns Caption, the text falls back to Name when no caption is set.
            return Caption;
        }
        #endregion

        #region IMenu
        public string Name { get; protected set; }

        public string Identifier
        {
            get
            {
                // Core and Administrator menus on a device in a slot above 0 get the slot as a
                // prefix; for example, slot 2 and a stored "05" give "2.05". Every other menu
                // returns the stored value.
                if (Device!=null && Device.SlotNumber > 0 && (Type == MenuSubType.Core || Type == MenuSubType.Administrator))
                {
                    return string.Format("{0}.{1}",Device.SlotNumber, _identifier);
                }
                else
                {
                    return _identifier;
                }
            }
            internal set
            {
                // Pads the menu part to two digits: "3.5" becomes "3.05" and "7" becomes "07". A
                // value that does not parse, or that has more than two parts, is stored unchanged.
                // The value must not be null, because Split is called on it.
                string[] subStrings = value.Split('.');
                int tNo;
                if (subStrings.Length == 2)
                {
                    _identifier = int.TryParse(subStrings[1], out tNo) ? string.Format("{0}.{1:D2}",subStrings[0], tNo) : value;
                }
                else
                {
                    _identifier = int.TryParse(value, out tNo) ? string.Format("{0:D2}", tNo) : value;
                }
            }
        }

        private string _identifier;

        public int Number { get; internal set; }

        public int SlotNumber { get; internal set; }

        public MenuSubType Type { get; internal set; }

        public IEnumerable<IGroup> Groups
        {
            get { return GroupsList; }
        }

        public string Keypad
        {
            get
            {
                var val = "";
                // Returns "" when there is no Keypad property; the cast assumes the property is a
                // string property.
                var prop = Property("Keypad");
                if (prop != null)
                {
                    val = ((IStringProperty)prop).Value;
                }
                return val;
            }
            set
            {
                var prop = Property("Keypad");
                // The set does nothing unless the menu has an overridable Keypad property.
                if (prop != null && prop.Overridable)
                {
                    string newValue;
                    // An empty value, or one equal to the base value by case-sensitive comparison,
                    // becomes "", which resets the override instead of storing a copy of the base.
                    if (string.IsNullOrEmpty(value) || (string.Compare(value, ((IStringProperty)prop).BaseValue, false) == 0))
                    {
                        newValue = "";
                    }
                    else
                        newValue = value;

                    // For a file-backed device, the same value is first copied to the file value
                    // provider's menu that has the same Number, if there is one.
                    if (this.Device.IsFileValueProvider)
                    {
                        var fileMenu = Device.FileValueProvider.Menu(Number);
                        if (fileMenu != null)
                            fileMenu.Keypad = newValue;
                    }

                    if (string.IsNullOrEmpty(newValue))
                    {
                        prop.Reset();
                    }
                    else
                    {
                        ((IStringProperty)prop).Value = newValue;
                    }
                }
            }
        }

        public string Caption
        {
            get
            {
                var val = "";
                var prop = Property("Caption");
                if (prop != null)
                {
                    val = ((IStringProperty)prop).Value;
                }
                // A missing or empty caption falls back to Name.
                if (string.IsNullOrEmpty(val))
                {
                    return Name;
                }
                else
                {
                    return val;
                }
            }
            set
            {
                var prop = Property("Caption");
                // Follows the same override rules as Keypad: nothing happens unless the property
                // is overridable, a value equal to the base clears the override, and a file-backed
                // device is updated first.
                if (prop != null && prop.Overridable)
                {
                    string newValue;
                    if (string.IsNullOrEmpty(value) || (string.Compare(value, ((IStringProperty)prop).BaseValue, false) == 0))
                    {
                        newValue = "";
                    }
                    else
                        newValue = value;

                    if (this.Device.IsFileValueProvider)
                    {
                        var fileMenu = Device.FileValueProvider.Menu(Number);
                        if (fileMenu != null)
                            fileMenu.Caption = newValue;
                    }

                    if (string.IsNullOrEmpty(newValue))
                    {
                        prop.Reset();
                    }
                    else
                    {
                        ((IStringProperty)prop).Value = newValue;
                    }
                }
            }
        }

        public string ToolTip
        {
            get
            {
                IProperty prop;
                // ToolTip, Help, Image and MetaData read PropertiesDictionary directly and return
                // "" when the entry is absent. MetaData looks up the key "Metadata".
                return PropertiesDictionary.TryGetValue("ToolTip", out prop) ? ((IStringProperty)prop).Value : "";
            }
        }

        public string Help
        {
            get
            {
                IProperty prop;
                return PropertiesDictionary.TryGetValue("Help", out prop) ? ((IFileProperty)prop).Value : "";
            }
        }

        public string Image
        {
            get
            {
                IProperty prop;
                return PropertiesDictionary.TryGetValue("Image", out prop) ? ((IFileProperty)prop).Value : "";
            }
        }

        public string MetaData
        {
            get
            {
                IProperty prop;
                return PropertiesDictionary.TryGetValue("Metadata", out prop) ? ((IFileProperty)prop).Value : "";
            }
        }

        public IDevice ParentDevice
        {
            get { return Device; }
        }

        public void ResetModifiedByUser()
        {
            // Clears the flag on every stored parameter and on the menu. The device's flag, which
            // the setter raised, is left as it is.
            foreach (var p in ParametersDictionary.Values)
            {
                p.ModifiedByUser = false;
            }
            IsModifiedByUser = false;
        }

        public bool IsModifiedByUser
        {
            get
            {
                return _isModifiedByUser;
            }
            internal set
            {
                _isModifiedByUser = value;
                // Setting the flag to true also marks the owning Device as modified; setting it to
                // false does not touch the device.
                if (_isModifiedByUser)
                {
                    Device.IsModifiedByUser = true;
                }
            }
        }
        private bool _isModifiedByUser;

        public object Owner
        {
            get
            {
                return Device.Owner;
            }
        }

        public uint CRC { get; set; }
        public int Version { get; set; }
        #endregion

        #region IMenuParameterAccessor
        /// <summary>
        /// Sends values in batches of Device.CommsBufferSize: each batch goes out as soon as it is
        /// full, and any remainder goes out after the loop. For example, with a buffer of 10 and 25
        /// parameters, the calls carry 10, 10 and then 5 values. The overall status is the first
        /// failing batch's status; a null key sets NotAccessible even over an earlier failure.
        /// </summary>
        public ValueStatusList SetValues(IDictionary<IParameter, PValue> parametersAndValues)
        {
            var numbersAndValues = new Dictionary<ParameterNumber, PValue>();
            var allStatus = new List<ValueStatus>();
            var overAll = ValueStatus.Ok;

            int index = 0;
            foreach (var a in parametersAndValues.Keys)
            {
                var p = a;
                if (p != null)
                {
                    if (index == 0)
                    {
                        // index is 0 only at the start and right after a send, so the batch map is
                        // emptied before it is refilled.
                        numbersAndValues.Clear();
                    }

                    numbersAndValues.Add(new ParameterNumber(p), parametersAndValues[a]);
                    index++;
                    if (index >= FenveZa.DeviceSupport.Devices.Device.CommsBufferSize)
                    {
                        // we're rounding up so its time to send the data
                        var valStats = Device.SetValues(numbersAndValues);
                        if (!valStats.AllOk && overAll == ValueStatus.Ok)
                        {
                            overAll = valStats.OverallStatus;
                        }
                        allStatus.AddRange(valStats);
                        index = 0;
                    }

                    // The parameter is marked as user-modified once it is queued, whatever status
                    // its batch later returns.
                    p.ModifiedByUser = true;
                }
                else
                {
                    overAll = ValueStatus.NotAccessible;
                }

            }
            if (index > 0)
            {
                // we've got leftover values to send
                var valStats = Device.SetValues(numbersAndValues);
                if (!valStats.AllOk && overAll == ValueStatus.Ok)
                {
                    overAll = valStats.OverallStatus;
                }
                allStatus.AddRange(valStats);
            }
            return new ValueStatusList(overAll, allStatus);
        }

        /// <summary>
        /// Uses the same batching as SetValues. Null parameters are skipped and get no entry in the
        /// result. vals[i] is paired with pars[i], so the device must return one value per number,
        /// in order, and every parameter must be a ParameterBase for the cast to succeed.
        /// </summary>
        public IEnumerable<PValue> GetValues(IEnumerable<IParameter> parameters)
        {
            var numbers = new List<ParameterNumber>();
            var pars = new List<IParameter>();
            var retList = new List<PValue>();
            int index = 0;
            foreach (var a in parameters)
            {
                var p = a;
                if (p != null)
                {
                    if (index == 0)
                    {
                        numbers.Clear();
                        pars.Clear();
                    }
                    numbers.Add(new ParameterNumber(p));
                    pars.Add(p);
                    index++;
                    if (index >= FenveZa.DeviceSupport.Devices.Device.CommsBufferSize)
                    {
                        // we're rounding up so its time to query the data
                        var vals = Device.GetValues(numbers);
                        retList.AddRange(vals);
                        for (int i = 0; i < vals.Count; i++)
                        {
                            // Only values with an OK status are stored into their parameters
                            // through SetValueNoWrite; values that fail are still returned to the
                            // caller.
                            if (vals[i].StatusOk)
                                ((ParameterBase)pars[i]).SetValueNoWrite(vals[i]);
                        }
                        index = 0;
                    }
                }
            }
            if (index > 0)
            {
                // we've got leftover values to query
                var vals = Device.GetValues(numbers);
                retList.AddRange(vals);
                for (int i = 0; i < vals.Count; i++)
                {
                    if (vals[i].StatusOk)
                        ((ParameterBase)pars[i]).SetValueNoWrite(vals[i]);
                }
            }
            return retList;
        }

        public bool RequestValues(IEnumerable<IParameter> parameters)
        {
            var numbers = new List<ParameterNumber>();
            bool retVal = false;

            // All batches share one request id, and each batch is pushed under that id before it
            // is requested.
            int id = Device.NextRequestId;
            int index = 0;
            foreach (var a in parameters)
            {
                var p = a;
                // Only non-null, visible parameters are requested; if none are visible, the method
                // returns false without calling the device.
                if (p != null && p.Visible)
                {
                    if (index == 0)
                    {
                        numbers.Clear();
                    }
                    numbers.Add(new ParameterNumber(p));
                    index++;
                    if (index >= FenveZa.DeviceSupport.Devices.Device.CommsBufferSize)
                    {
                        // we're rounding up so its time to query the data
                        if (Device.PushValuesRequest(id, numbers) && Device.RequestValues(numbers))
                        {
                            retVal = true;
                        }
                        index = 0;
                    }
                }
            }
            if (index > 0)
            {
                // we've got leftover values to query
                if (Device.PushValuesRequest(id, numbers) && Device.RequestValues(numbers))
                {
                    retVal = true;
                }
            }
            // True if at least one batch was both pushed and requested successfully.
            return retVal;
        }

        public event RequestValuesEvent RequestValuesComplete
        {
            add
            {
                lock (_objectLock)
                {
                    // Subscribing here subscribes directly to the device's
                    // RequestValuesCompleteEvent; the menu keeps no handler list of its own.
                    Device.RequestValuesCompleteEvent += value;
                }
            }

            remove
            {
                lock (_objectLock)
                {
                    Device.RequestValuesCompleteEvent -= value;
                }
            }
        }
        #endregion

        #region IParameterAccessor
        public IEnumerable<string> ParameterNames
        {
            get
            {
                return ParameterNamesDictionary.Values;
            }
        }

        public IEnumerable<int> ParameterNumbers
        {
            get
            {
                return ParameterNamesDictionary.Keys;
            }
        }

        public IParameter Parameter(int parameterNumber)
        {
            IParameter p = null;
            try
            {
                string pname;
                // Unknown numbers give null. Any exception thrown by the name lookup is logged,
                // and null is returned.
                if (ParameterNamesDictionary.TryGetValue(parameterNumber, out pname))
                {
                    p = Parameter(pname);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Parameter number " + parameterNumber.ToString() + " not recognised");
            }
            return p;
        }

        public IParameter this[int parameterNumber]
        {
            get
            {
                return Parameter(parameterNumber);
            }
        }

        /// <summary>
        /// ReattachMonitoring passes false and every public lookup passes true; what create changes
        /// is left to the subclass.
        /// </summary>
        protected abstract IParameter Parameter(string parameterName, bool create);

        public IParameter Parameter(string parameterName)
        {
            return Parameter(parameterName, true);
        }

        public IParameter this[string parameterName]
        {
            get
            {
                return Parameter(parameterName);
            }
        }

        public IEnumerable<IParameter> Parameters
        {
            get
            {
                // Builds a new list on every call, in the name map's enumeration order, and drops
                // names that resolve to null.
                var pars = new List<IParameter>();
                foreach (var name in ParameterNamesDictionary.Values)
                {
                    var p = Parameter(name);
                    if (p != null)
                    {
                        pars.Add(p);
                    }
                }
                return pars;
            }
        }

        public IEnumerable<IParameter> ParameterSearch(string searchString)
        {
            return Device.ParameterSearch(this, searchString);
        }

        public abstract bool IsCustomisable { get; }
        public abstract bool IsUserCustomised { get; }

        #endregion

        #region IPropertyAccessor

        public IEnumerable<IProperty> Properties
        {
            get
            {
                return PropertiesDictionary.Values;
            }
        }

        public IProperty Property(string name)
        {
            IProperty p;
            return PropertiesDictionary.TryGetValue(name, out p) ? p : null;
        }

        #endregion

        #region INotifyPropertyChanged
        /// <summary>
        /// Event that is fired when a property on the object changes so that other interested objects are updated
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                lock (_objectLock)
                {
                    PropertyChangedEvent += value;
                }
            }

            remove
            {
                lock (_objectLock)
                {
                    PropertyChangedEvent -= value;
                }
            }
        }

        /// <summary>
        /// The backing event behind the locked PropertyChanged accessors; RaisePropertyChanged
        /// invokes it.
        /// </summary>
        private event System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        #endregion

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            // Only marks the menu as disposed. Unsubscribe, which detaches handlers and disposes
            // parameters, is not called from here.
            _disposed = true;
        }
        #endregion
    }
}
