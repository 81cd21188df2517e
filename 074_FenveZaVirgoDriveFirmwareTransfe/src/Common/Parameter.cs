/*
 * A locally held IParameter whose value lives in a private field rather than being read from a
 * device. SetValue and the Value setter both store through the same path and raise PropertyChanged
 * through a manager keyed by event name. The constructors set the type to String and make the
 * parameter writable. Members whose setters are private and not assigned in this class keep their
 * type defaults. Properties lists the object's own public properties by reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

using FenveZa.Common.Devices;
using FenveZa.Common.Weak;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;

namespace FenveZa.Virgo.Drive.FirmwareTransfer.Common
{
    public class Parameter : IParameter
    {
        /// <summary>
        /// Subscribers are stored under the name "PropertyChanged". Raising must use exactly that
        /// name, or no handler is reached.
        /// </summary>
        private readonly WeakEventManager WeakEventManager = new WeakEventManager();
        /// <summary>
        /// Null until Properties is first read. After that it is the cached list that every later
        /// read returns.
        /// </summary>
        private List<IProperty> _propertyList;
        /// <summary>
        /// Starts as a zero value, so GetValue and Value return a PValue even before anything has
        /// been stored.
        /// </summary>
        private PValue _pvalue = new PValue(0);

        /// <summary>
        /// The other two constructors chain here through this(), so every instance begins as a
        /// writable String-typed parameter.
        /// </summary>
        public Parameter()
        {
            Type = ParameterType.String;
            Writeable = true;
        }

        /// <summary>
        /// The menu and parameter numbers are stored after the shared defaults have been applied by
        /// the parameterless constructor.
        /// </summary>
        public Parameter(int menu, int param) : this()
        {
            MenuNumber = menu;
            Number = param;
        }

        /// <summary>
        /// Assigns Name from the object name. Subclasses can also change it through the protected
        /// setter.
        /// </summary>
        public Parameter(string objectname) : this()
        {
            Name = objectname;
        }

        /// <summary>
        /// Gives a display fallback. For example, new Parameter(3, 10) with no Caption set shows
        /// "Unknown Caption", and so does an empty Caption.
        /// </summary>
        public override string ToString()
        {
            return string.IsNullOrEmpty(Caption) ? "Unknown Caption" : Caption;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Note the event is wrapped here ready for future use if we decide to notify passively for property changes
            add => WeakEventManager.AddEventHandler(value, "PropertyChanged");
            remove => WeakEventManager.RemoveEventHandler(value, "PropertyChanged");
        }

        /// <summary>
        /// Dispatches to the handlers registered under "PropertyChanged", with this instance as the
        /// sender. In this class only the Value setter calls it.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            WeakEventManager.HandleEvent("PropertyChanged", this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region IContainer

        public string Image { get; set; }

        public string MetaData { get; set; }

        #endregion

        #region INamedObject

        public string Identifier { get; private set; }
        public int MenuNumber { get; set; }

        public int ParamNumber { get; private set; }

        public bool IsParameterPointer { get; private set; }

        public bool IsEditable { get; private set; }

        public string Keypad { get; set; }

        public string Caption { get; set; }

        #endregion

        #region IParameter

        public bool Cloneable { get; private set; }

        public int Count { get; private set; }

        public PValue Default { get; private set; }

        public IEnumerable<IParameterReference> Dependencies { get; private set; }

        public bool Destination { get; private set; }

        public int DisplayFormat { get; private set; }

        public bool Filtered { get; private set; }

        public bool NoDownload { get; private set; }

        public IEnumerable<IGroup> Groups { get; private set; }

        public string Help { get; private set; }

        public PValue Maximum { get; private set; }

        public PValue Minimum { get; set; }

        public bool Mnemonic { get; set; }

        public string MnemonicCaption { get; set; }

        public IEnumerable<IEnum> MnemonicCaptionList { get; private set; }

        public string MnemonicHelp { get; private set; }

        public IEnumerable<IEnum> MnemonicHelpList { get; private set; }

        public string MnemonicToolTip { get; private set; }

        public IEnumerable<IEnum> MnemonicToolTipList { get; private set; }

        public bool Monitored { get; set; }

        /// <summary>
        /// Returns the same stored object as the Value getter. Nothing is fetched from a device.
        /// </summary>
        public PValue GetValue()
        {
            return Value;
        }

        /// <summary>
        /// Goes through the Value setter, so it also raises PropertyChanged for "Value". It reports
        /// ValueStatus.Read for every input, including null.
        /// </summary>
        public ValueStatus SetValue(PValue value)
        {
            Value = value;
            return ValueStatus.Read;
        }

        public string Name { get; protected set; }

        public bool NoDefault { get; private set; }

        public int Number { get; set; }

        public int Precision { get; private set; }

        public DateTime Time { get; set; }

        public ValueStatus Status { get; set; }

        #endregion

        #region IPropertyAccessor

        /// <summary>
        /// Returns null for every name, even for names that appear in the Properties list.
        /// </summary>
        public IProperty Property(string name)
        {
            return null;
        }

        /// <summary>
        /// Built once on first access. GetType() is the runtime type, so a subclass's public
        /// properties are included too. Each entry is marked overridable with PropertyType.Device.
        /// A subclass property added after the first read would not appear, because the cached list
        /// is reused.
        /// </summary>
        public IEnumerable<IProperty> Properties
        {
            get
            {
                if(_propertyList == null)
                {
                    _propertyList = new List<IProperty>();
                    foreach (var p in GetType().GetProperties())
                    {
                        _propertyList.Add(new InternalProperty(p.Name, true, PropertyType.Device));
                    }
                }

                return _propertyList;
            }
        }

        /// <summary>
        /// A minimal IProperty that records only a name, an overridable flag and a type for the
        /// Properties list. Overridden starts false and nothing in the class changes it.
        /// </summary>
        internal class InternalProperty : IProperty
        {
            #region INotifyPropertyChanged Members

            /// <summary>
            /// Each InternalProperty has its own manager. Nothing in this class raises its event.
            /// </summary>
            private readonly WeakEventManager WeakEventManager = new WeakEventManager();

            /// <summary>
            /// The argument overrideable is stored in the Overridable property.
            /// </summary>
            internal InternalProperty(string name, bool overrideable, PropertyType type)
            {
                Name = name;
                Overridable = overrideable;
                Type = type;
            }

            public string Name { get; private set; }

            public bool Overridable { get; private set; }

            public bool Overridden { get; private set; }

            public void Reset()
            {
            }

            public PropertyType Type { get; private set; }

            public event PropertyChangedEventHandler PropertyChanged
            {
                // Note the event is wrapped here ready for future use if we decide to notify passively for property changes
                add => WeakEventManager.AddEventHandler(value, "PropertyChanged");
                remove => WeakEventManager.RemoveEventHandler(value, "PropertyChanged");
            }

            #endregion
        }

        #endregion

        #region IProtectable

        public bool Protected { get; private set; }

        #endregion

        #region IPseudoReadOnlyDevice

        public bool PseudoReadOnly { get; private set; }

        #endregion

        #region IRatingSensitive

        public bool RatingDepedent { get; private set; }

        #endregion

        #region IReadable

        public bool Readable { get; private set; }

        #endregion

        #region IRelationship

        public IEnumerable<IParameterReference> Relationships { get; private set; }

        #endregion

        #region IRetrievable

        public int RequestedUpdateRate { get; set; }

        #endregion

        #region IToolTip

        public string ToolTip { get; private set; }

        #endregion

        #region ITyped

        public ParameterType Type { get; private set; }

        #endregion

        #region IUnitted

        public int UnitId { get; private set; }

        public string UnitSymbol { get; private set; }

        public string UnitToolTip { get; private set; }

        #endregion

        #region IUpda

        public string UpdateRate { get; private set; }

        #endregion

        #region IUserNotes

        public string UserNotes { get; set; }

        #endregion

        #region IValue

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, including when the new value
        /// equals the current one.
        /// </summary>
        public PValue Value
        {
            get => _pvalue;
            set
            {
                _pvalue = value;
                RaisePropertyChanged("Value");
            }
        }

        /// <summary>
        /// Separate storage that is not kept in step with Value or SetValue.
        /// </summary>
        public PValue[] Values { get; set; }

        #endregion

        #region IVariableRange

        public bool VariableRange { get; private set; }

        #endregion

        #region IVisible

        public bool Visible { get; private set; }

        #endregion

        #region IWriteable

        /// <summary>
        /// Set to true by the constructors, and only readable from outside the class.
        /// </summary>
        public bool Writeable { get; private set; }

        #endregion

        #region IMonitor Members

        /// <summary>
        /// Both arguments are ignored. Monitored is not changed by this call.
        /// </summary>
        public void SetMonitoring(object user, bool onMonitoring)
        {
        }

        #endregion

        #region IMonitorUser Members

        public bool ModifiedByUser { get; set; }

        #endregion

        #region IMenu Members

        /// <summary>
        /// Always null, so callers walking up from a parameter to its menu stop here.
        /// </summary>
        public IMenu ParentMenu => null;

        #endregion

        #region IOwnable Members

        public object Owner { get; private set; }

        #endregion

        #region ISignedSizeMask Members

        public int Mask { get; private set; }

        public bool Signed { get; private set; }

        public int Size { get; private set; }

        #endregion
    }
}
