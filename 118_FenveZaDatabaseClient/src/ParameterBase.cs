/*
 * Abstract base for one parameter of a device menu. Nearly every attribute lives in a name-keyed
 * dictionary of property objects, and each member here turns one entry into a typed value, with a
 * fixed fallback when the entry is absent. The parameter's value goes through the "Value" property
 * in one of two ways. With a comms value provider it is read from the cache and a refresh is
 * requested. With a file value provider it is read and written directly, and any bound list is
 * kept in step. The owning menu supplies the device, the menu number and the identifier prefix.
 * Property change notifications are re-raised with the parameter as sender.
 */
namespace FenveZa.DatabaseClient
{
    using FenveZa.Common.Devices;
    using FenveZa.Menus;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Properties;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// The constructor only creates empty collections; entries reach them through the protected
    /// dictionary and list members. Most device-related members dereference Menu and Menu.Device,
    /// so a parameter needs a menu before they are used.
    /// </summary>
    public abstract class ParameterBase : IParameter, IPropertyAccessor, INotifyPropertyChanged, IDisposable
    {
        #region Fields

        /// <summary>
        /// Shared class logger, used here only for warnings.
        /// </summary>
        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Guards adding and removing PropertyChanged subscribers so concurrent subscriptions do
        /// not lose a handler.
        /// </summary>
        private readonly object _objectLock = new object();

        /// <summary>
        /// Set once by Dispose(bool) so that repeated calls return early.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Cache for Identifier; a null or empty value makes the getter rebuild it on the next
        /// read.
        /// </summary>
        private string _identifier;

        /// <summary>
        /// Backing flag for ModifiedByUser; only setting it to true reaches the menu.
        /// </summary>
        private bool _isModifiedByUser;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Assigns Menu first and sets the flags directly. ModifiedByUser set to false does not
        /// touch the menu.
        /// </summary>
        protected ParameterBase(MenuBase menu)
        {
            this.Menu = menu;
            this.PropertiesDictionary = new Dictionary<string, IProperty>();
            this.GroupsList = new List<IGroup>();
            this.RelationshipsList = new List<IParameterReference>();
            this.UnitId = 0;
            this.ModifiedByUser = false;
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Public face of the private event, with add and remove done under _objectLock.
        /// RaisePropertyChanged reads the private field without the lock, working on a local copy.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                lock (this._objectLock)
                {
                    this.PropertyChangedEvent += value;
                }
            }

            remove
            {
                lock (this._objectLock)
                {
                    this.PropertyChangedEvent -= value;
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Backing delegate for PropertyChanged; it is only invoked through RaisePropertyChanged.
        /// </summary>
        private event PropertyChangedEventHandler PropertyChangedEvent;

        #endregion

        #region Properties

        /// <summary>
        /// Supplied by the derived class; Caption falls back to it when no caption text exists.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Supplied by the derived class. It stands in for the "Id" property when building
        /// Identifier and selects the counterpart parameter in file provider mode.
        /// </summary>
        public abstract int Number { get; }

        internal MenuBase Menu { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Detaches RaisePropertyChanged from each property's PropertyChanged. For translatable
        /// string, file and constant-value properties it also detaches the property's own handler
        /// from the database device events. Property types other than the five checked are left
        /// alone.
        /// </summary>
        protected void Unsubscribe()
        {
            // The device is fetched once because several branches remove handlers from its events.
            var device = this.Menu.DatabaseDevice;

            foreach (var property in this.PropertiesDictionary.Values)
            {
                if (property is StringProperty)
                {
                    ((StringProperty)property).PropertyChanged -= this.RaisePropertyChanged;
                }
                else if (property is TranslatableStringProperty)
                {
                    ((TranslatableStringProperty)property).PropertyChanged -= this.RaisePropertyChanged;
                    device.ConfigurationPropertyChanged -= ((TranslatableStringProperty)property).RaisePropertyChanged;
                }
                else if (property is FileProperty)
                {
                    ((FileProperty)property).PropertyChanged -= this.RaisePropertyChanged;
                    device.ConfigurationPropertyChanged -= ((FileProperty)property).RaisePropertyChanged;
                }
                else if (property is ValueProperty)
                {
                    ((ValueProperty)property).PropertyChanged -= this.RaisePropertyChanged;
                }
                else if (property is ConstantValueProperty)
                {
                    ((ConstantValueProperty)property).PropertyChanged -= this.RaisePropertyChanged;
                    device.ConfigurationPropertyChanged -= ((ConstantValueProperty)property).RaisePropertyChanged;
                    device.VariablePropertyChanged -= ((ConstantValueProperty)property).RaisePropertyChanged;
                    device.DestinationPropertyChanged -= ((ConstantValueProperty)property).RaisePropertyChanged;
                }
            }
        }

        /// <summary>
        /// Resets the current value unless the NoDefault flag is set. With a comms provider it
        /// resets the "Value" property in place. With a file provider it writes Default through
        /// SetValue. With neither provider, nothing happens.
        /// </summary>
        internal void DefaultCurrentValue()
        {
            if (!this.NoDefault)
            {
                if (this.Menu.Device.IsCommsValueProvider)
                {
                    IProperty property;
                    if (this.PropertiesDictionary.TryGetValue("Value", out property))
                    {
                        property.Reset();
                    }
                }
                else if (this.Menu.Device.IsFileValueProvider)
                {
                    this.SetValue(this.Default);
                }
            }
        }

        /// <summary>
        /// Restores the default only for values that depend on the model. That is either a
        /// rating-dependent parameter or one whose "Default" property is marked model dependent.
        /// </summary>
        internal void DefaultModelDependentValue()
        {
            var ratingDependent = this.RatingDepedent;
            if (ratingDependent)
            {
                this.SetValue(this.Default);
            }
            else
            {
                IProperty property;
                // The lookup result is ignored: a missing entry leaves property null, the cast
                // yields null and the check below skips the write. The direct cast still requires
                // any existing "Default" entry to be a ConstantValueProperty.
                this.PropertiesDictionary.TryGetValue("Default", out property);
                var ccp = (ConstantValueProperty)property;
                if (ccp != null && ccp.IsModelDependent)
                {
                    this.SetValue(this.Default);
                }
            }
        }

        /// <summary>
        /// Stores a value adjusted to this parameter's Precision directly in the "Value" property.
        /// Unlike SetValue it never calls WriteValueToValueProvider and never touches bound lists.
        /// It does nothing when there is no "Value" property.
        /// </summary>
        internal void SetValueNoWrite(PValue value)
        {
            IProperty property;
            if (this.PropertiesDictionary.TryGetValue("Value", out property))
            {
                ((ValueProperty)property).SetValue(new PValue(value, this.Precision), true);
            }
        }

        /// <summary>
        /// Asks the device to restore monitoring for this parameter's MenuNumber and ParamNumber
        /// pair. Only when the device reports that it did so is a fresh read considered.
        /// </summary>
        internal void ReattachMonitoring()
        {
            //// Reattach parameter monitoring if active
            if (this.Menu.Device.ReattachMonitoring(this.MenuNumber, this.ParamNumber))
            {
                // In file mode, the physical device may have only refreshed the complete file on its 
                // device monitoring update so get the latest values now
                if (this.Menu.Device.IsFileValueProvider)
                {
                    // GetValue reads through the provider and stores the result in the "Value"
                    // property, so later reads see the refreshed value.
                    this.GetValue();
                }
            }
        }

        /// <summary>
        /// Builds the display identifier. A menu id containing any ASCII letter is joined to the
        /// parameter number padded to two digits with no separator. A purely non-letter menu id
        /// gets a dot and three digits. For example, menu "Ab" with parameter "5" gives "Ab05", and
        /// menu "10" with "5" gives "10.005".
        /// </summary>
        protected static string ParameterIdentifier(string menuId, string parameterId)
        {
            string id;
            // Only ASCII letters count here; digits, dots and other characters leave the numeric
            // format in force.
            if (menuId.Any(ch => ch >= 'a' && ch <= 'z' || ch >= 'A' && ch <= 'Z'))
            {
                int paramId;
                // Parsing drops leading zeros before padding, so "007" becomes "Ab07". A value
                // longer than the width is kept whole, so "123" gives "Ab123".
                if (int.TryParse(parameterId, out paramId))
                {
                    id = $"{menuId}{paramId:D2}";
                }
                else
                {
                    // A non-numeric parameter id is appended as given, for example "Ab" with "x1"
                    // gives "Abx1".
                    Log.Warn("Parameter identifier contains non-numeric characters");
                    id = $"{menuId}{parameterId}";
                }
            }
            else
            {
                int paramId;
                // Same parse as above but with a width of three, so "7" becomes "007" and "1234"
                // stays "1234".
                if (int.TryParse(parameterId, out paramId))
                {
                    id = $"{menuId}.{paramId:D3}";
                }
                else
                {
                    Log.Warn("Parameter identifier contains non-numeric characters");
                    // Non-numeric ids keep the dot, for example "10" with "x1" gives "10.x1".
                    id = $"{menuId}.{parameterId}";
                }
            }

            return id;
        }

        /// <summary>
        /// Handler attached to each property's PropertyChanged. It forwards the event with this
        /// parameter as sender so subscribers see the parameter rather than the inner property.
        /// </summary>
        protected void RaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Copying the delegate to a local means a subscriber removed on another thread between
            // the null check and the call cannot cause a null invocation.
            var propertyChangedEvent = this.PropertyChangedEvent;
            if (propertyChangedEvent != null)
            {
                propertyChangedEvent(this, e);
                // For mnemonic parameters the displayed texts are derived from the value. A
                // "Value" change therefore also raises MnemonicCaption, MnemonicToolTip and
                // MnemonicHelp so bound views refresh them.
                if (e.PropertyName == "Value" && this.Mnemonic)
                {
                    propertyChangedEvent(this, new PropertyChangedEventArgs("MnemonicCaption"));
                    propertyChangedEvent(this, new PropertyChangedEventArgs("MnemonicToolTip"));
                    propertyChangedEvent(this, new PropertyChangedEventArgs("MnemonicHelp"));
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns Caption, which falls back to Name, so the text is never a missing caption.
        /// </summary>
        public override string ToString()
        {
            return this.Caption;
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing. Every accessor below relies on
        /// that null to choose its fallback.
        /// </summary>
        public IProperty Property(string name)
        {
            IProperty property = null;
            if (this.PropertiesDictionary.ContainsKey(name))
            {
                property = this.PropertiesDictionary[name];
            }

            return property;
        }

        #region Public Properties

        /// <summary>
        /// A live view of the dictionary values, not a snapshot.
        /// </summary>
        public IEnumerable<IProperty> Properties => this.PropertiesDictionary.Values;

        #endregion

        /// <summary>
        /// Built lazily and cached. It uses the "Id" string property when present, otherwise
        /// Number, and prefixes the menu identifier through ParameterIdentifier.
        /// </summary>
        public string Identifier
        {
            get
            {
                if (string.IsNullOrEmpty(this._identifier))
                {
                    string paramId;
                    var property = (this.Property("Id"));
                    if (property != null)
                    {
                        // The direct cast requires an existing "Id" entry to be a StringProperty.
                        paramId = ((StringProperty)property).Value;
                    }
                    else
                    {
                        paramId = this.Number.ToString();
                    }

                    this._identifier = ParameterIdentifier(this.Menu.Identifier, paramId);
                }

                return this._identifier;
            }

            // An explicit value replaces the computed one. Setting null or empty makes the next
            // read rebuild it.
            internal set
            {
                this._identifier = value;
            }
        }

        /// <summary>
        /// Menu number used to address the device. It is 0 when there is no "Value" property. A
        /// comms menu number of 0 falls back to the owning menu's Number, so a parameter can sit in
        /// one menu yet be addressed under another.
        /// </summary>
        public int MenuNumber
        {
            get
            {
                var menuNumber = 0;
                var property = (this.Property("Value"));
                if (property != null)
                {
                    menuNumber = ((ValueProperty)property).CommsMenuNo;
                    if (menuNumber == 0)
                    {
                        menuNumber = this.Menu.Number;
                    }
                }

                return menuNumber;
            }
        }

        /// <summary>
        /// Parameter number used with MenuNumber for device monitoring and the bound list key. It
        /// is the comms parameter number, or 0 when there is no "Value" property; unlike MenuNumber
        /// it has no fallback.
        /// </summary>
        public int ParamNumber
        {
            get
            {
                var paramNumber = 0;
                var property = this.Property("Value");
                if (property != null)
                {
                    paramNumber = ((ValueProperty)property).CommsParamNo;
                }

                return paramNumber;
            }
        }

        /// <summary>
        /// Backing list for Groups; the public member exposes it only as an enumerable.
        /// </summary>
        protected IList<IGroup> GroupsList { get; set; }

        public IEnumerable<IGroup> Groups => this.GroupsList;

        /// <summary>
        /// Backing list for Relationships.
        /// </summary>
        protected List<IParameterReference> RelationshipsList { get; set; }

        public IEnumerable<IParameterReference> Relationships => this.RelationshipsList;

        /// <summary>
        /// Central store for all attributes, keyed by property name such as "Value", "Caption" or
        /// "Default".
        /// </summary>
        protected IDictionary<string, IProperty> PropertiesDictionary { get; set; }

        public bool IsParameterPointer
        {
            get
            {
                // We can't use "Filtered", because some parameters leave it unset
                if (this.PropertiesDictionary.ContainsKey("IsParameterPointer"))
                {
                    // Absent means the parameter is not a pointer.
                    return ((IConstantValueProperty)this.PropertiesDictionary["IsParameterPointer"]).Value.AsBool;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Read returns an empty string when absent. Write goes through SetStringPropertyValue,
        /// whose lambda applies the same result to the file provider's counterpart parameter.
        /// </summary>
        public virtual string Keypad
        {
            get
            {
                var property = this.Property("Keypad");

                return property == null ? string.Empty : ((IStringProperty)property).Value;
            }

            set
            {
                this.SetStringPropertyValue("Keypad", value, (parameter, result) => parameter.Keypad = result);
            }
        }

        /// <summary>
        /// Read falls back to Name when the property is missing or its text is empty. Write uses
        /// the same override rules as Keypad.
        /// </summary>
        public virtual string Caption
        {
            get
            {
                var property = this.Property("Caption");
                var caption = property == null ? string.Empty : ((IStringProperty)property).Value;
                if (string.IsNullOrEmpty(caption))
                {
                    caption = this.Name;
                }

                return caption;
            }

            set
            {
                this.SetStringPropertyValue("Caption", value, (parameter, result) => parameter.Caption = result);
            }
        }

        /// <summary>
        /// Applies an override to a string property only when it exists and is Overridable;
        /// otherwise the call does nothing. A null or empty value, or one equal to BaseValue, is
        /// stored as empty and the property is reset. The comparison is case-sensitive, so with
        /// base "Speed", setting "Speed" resets while "speed" is stored.
        /// </summary>
        protected void SetStringPropertyValue(string propertyName, string value, Action<IParameter, string> parameterAction)
        {
            var property = this.Property(propertyName);
            if (property != null && property.Overridable)
            {
                // If the value is the same as the base, store as empty, so that base value will be inherited
                string result = string.IsNullOrEmpty(value) || string.Compare(value, ((IStringProperty)property).BaseValue, false) == 0 ? "" : value;

                // Save to the device in file provider mode
                if (this.Menu.Device.IsFileValueProvider)
                {
                    // In file provider mode the counterpart is looked up by the owning menu's
                    // Number and this Number, not by MenuNumber and ParamNumber. It receives the
                    // same result, including the empty string, and a missing counterpart is
                    // skipped.
                    var p = Menu.Device.FileValueProvider.Parameter(this.Menu.Number, this.Number);
                    if (p != null)
                    {
                        parameterAction(p, result);
                    }
                }

                // Save locally to this parameter as well
                if (string.IsNullOrEmpty(result))
                {
                    // Reset lets the property fall back to its base value instead of holding an
                    // empty override.
                    property.Reset();
                }
                else
                {
                    ((IStringProperty)property).Value = result;
                }
            }
        }

        /// <summary>
        /// Empty string when no "ToolTip" property exists.
        /// </summary>
        public string ToolTip
        {
            get
            {
                var p = this.Property("ToolTip");
                if (p != null)
                {
                    return ((IStringProperty)p).Value;
                }

                return "";
            }
        }

        /// <summary>
        /// Help, Image and MetaData are read from file properties and are empty when absent.
        /// </summary>
        public string Help
        {
            get
            {
                var p = this.Property("Help");
                if (p != null)
                {
                    return ((IFileProperty)p).Value;
                }

                return string.Empty;
            }
        }

        public string Image
        {
            get
            {
                var p = this.Property("Image");
                if (p != null)
                {
                    return ((IFileProperty)p).Value;
                }

                return "";
            }
        }

        public string MetaData
        {
            get
            {
                var p = this.Property("MetaData");
                if (p != null)
                {
                    return ((IFileProperty)p).Value;
                }

                return "";
            }
        }

        /// <summary>
        /// Raw minimum, 0 when absent; Minimum applies the variable-range rule on top.
        /// </summary>
        private PValue GetMinimum
        {
            get
            {
                var property = this.Property("Minimum");
                if (property != null)
                {
                    return ((IConstantValueProperty)property).Value;
                }

                return new PValue(0);
            }
        }

        /// <summary>
        /// Raw maximum, 0 when absent.
        /// </summary>
        private PValue GetMaximum
        {
            get
            {
                var p = this.Property("Maximum");
                if (p != null)
                {
                    return ((IConstantValueProperty)p).Value;
                }

                return new PValue(0);
            }
        }

        /// <summary>
        /// With VariableRange set and min not below max, the range is widened to the full int span.
        /// For example, with neither bound present both are 0, so Minimum gives int.MinValue and
        /// Maximum gives int.MaxValue. Without VariableRange the raw values are returned even if
        /// inverted.
        /// </summary>
        public PValue Minimum
        {
            get
            {
                var max = this.GetMaximum;
                var min = this.GetMinimum;
                // Both bounds are compared as doubles, so the rule holds whatever numeric form
                // PValue carries.
                if (this.VariableRange && (double)min >= (double)max)
                {
                    return (PValue)int.MinValue;
                }

                return min;
            }
        }

        public PValue Maximum
        {
            get
            {
                var max = this.GetMaximum;
                var min = this.GetMinimum;
                if (this.VariableRange && (double)min >= (double)max)
                {
                    return (PValue)int.MaxValue;
                }

                return max;
            }
        }

        /// <summary>
        /// Value of the "Default" constant, or 0 when absent; DefaultCurrentValue and
        /// DefaultModelDependentValue write it through SetValue.
        /// </summary>
        public PValue Default
        {
            get
            {
                var p = this.Property("Default");
                if (p != null)
                {
                    return ((IConstantValueProperty)p).Value;
                }

                return new PValue(0);
            }

            set
            {
                Log.Warn("Default setter not implemented");
            }
        }

        /// <summary>
        /// Ordinary read without forcing the provider.
        /// </summary>
        public PValue GetValue()
        {
            return this.GetValue(false);
        }

        /// <summary>
        /// Reads through the value provider, adjusts the result to Precision and stores it back
        /// into the "Value" property so the cache matches what was returned. With no "Value"
        /// property it returns 0 marked NoDataAvailable.
        /// </summary>
        public PValue GetValue(bool forceRead)
        {
            var property = this.Property("Value");
            PValue value;
            if (property != null)
            {
                value = new PValue(((ValueProperty)property).ReadValueFromValueProvider(forceRead), this.Precision);
                ((ValueProperty)property).SetValue(value, true);
            }
            else
            {
                value = new PValue(0) { Status = ValueStatus.NoDataAvailable };
            }

            return value;
        }

        /// <summary>
        /// Adjusts the value to Precision, writes it through the provider and returns the status of
        /// the written value. It returns ParameterNotFound when there is no "Value" property.
        /// </summary>
        public ValueStatus SetValue(PValue value)
        {
            var property = this.Property("Value");
            if (property != null)
            {
                var writtenValue = new PValue(value, this.Precision);
                writtenValue = ((ValueProperty)property).WriteValueToValueProvider(writtenValue);
                if (this.Menu.Device.IsFileValueProvider)
                {
                    // The key from MenuNumber and ParamNumber selects any list bound to this
                    // parameter in file provider mode.
                    var key = this.Menu.Device.GetKey(this.MenuNumber, this.ParamNumber);
                    if (this.Menu.Device.BoundListDictionary.ContainsKey(key))
                    {
                        //// Update any listbinder to have the most up to date value assigned
                        var listbinder = this.Menu.Device.BoundListDictionary[key] as ListProperty;
                        // Entries that are not a ListProperty are skipped. The list receives the
                        // caller's value as passed in, not the precision-adjusted one.
                        if (listbinder != null)
                        {
                            listbinder.UpdateValue(value);
                        }
                    }
                }

                return writtenValue.Status;
            }

            return ValueStatus.ParameterNotFound;
        }

        /// <summary>
        /// With a comms provider the getter returns the value already held by the property and does
        /// not wait for the device. It only queues a read request when no update is in progress.
        /// Any other provider uses GetValue, which reads and caches at once.
        /// </summary>
        public PValue Value
        {
            get
            {
                if (this.Menu.Device.IsCommsValueProvider)
                {
                    PValue parameterValue;
                    var property = this.Property("Value");
                    if (property != null)
                    {
                        parameterValue = ((ValueProperty)property).GetValue();
                        if (!((ValueProperty)property).UpdateBusy)
                        {
                            // Set up a value update request and check if the new value is ready now
                            var readingValueStatus = ((ValueProperty)property).ReadValueFromValueProviderRequest();

                            // Change status only if the device returns readvaluestatus or writevaluestatus
                            if (readingValueStatus != ValueStatus.OK)
                            {
                                // A non-OK request status replaces the status on the returned
                                // cached value, so callers can see that the read is pending or
                                // failed.
                                parameterValue.Status = readingValueStatus;
                            }
                        }
                    }
                    else
                    {
                        // With a comms provider but no "Value" property, the result is zero marked
                        // NoDataAvailable.
                        parameterValue = new PValue(decimal.Zero, ValueStatus.NoDataAvailable);
                    }

                    return parameterValue;
                }

                return this.GetValue();
            }

            set
            {
                this.SetValue(value);
            }
        }

        public PValue[] Values { get; set; }

        /// <summary>
        /// Parsed from and written to a string property with Convert, which uses the current
        /// culture. Round trips therefore depend on both sides using the same culture. With no
        /// "Time" property the getter returns the current time and the setter does nothing.
        /// </summary>
        public DateTime Time
        {
            get
            {
                var p = this.Property("Time");
                return p != null ? Convert.ToDateTime(((IStringProperty)p).Value) : DateTime.Now;
            }

            internal set
            {
                var p = this.Property("Time");
                if (p != null)
                {
                    ((IStringProperty)p).Value = Convert.ToString(value);
                }
            }
        }

        /// <summary>
        /// Writeable, Readable and Cloneable default to true when their property is absent; most
        /// other flags below default to false.
        /// </summary>
        public virtual bool Writeable
        {
            get
            {
                var p = this.Property("Writeable");
                return p == null || ((IConstantValueProperty)p).Value.AsBool;
            }
        }

        public virtual bool Readable
        {
            get
            {
                var p = this.Property("Readable");
                return p == null || ((IConstantValueProperty)p).Value.AsBool;
            }
        }

        public bool Protected
        {
            get
            {
                var p = this.Property("Protected");
                return p != null && ((IConstantValueProperty)p).Value.AsBool;
            }
        }

        /// <summary>
        /// Visible defaults to false, which also blocks SetMonitoring for parameters without a
        /// "Visible" property.
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                var p = this.Property("Visible");
                return p != null && ((IConstantValueProperty)p).Value.AsBool;
            }
        }

        public virtual bool Cloneable
        {
            get
            {
                var p = this.Property("Cloneable");
                return p == null || ((IConstantValueProperty)p).Value.AsBool;
            }
        }

        /// <summary>
        /// Read by DefaultModelDependentValue to decide whether the default is restored
        /// unconditionally.
        /// </summary>
        public bool RatingDepedent
        {
            get
            {
                var p = this.Property("RatingDepedent");
                return p != null && ((IConstantValueProperty)p).Value.AsBool;
            }
        }

        public bool NoDefault
        {
            get
            {
                var p = this.Property("NoDefault");
                return p != null && ((IConstantValueProperty)p).Value.AsBool;
            }
        }

        public bool VariableRange
        {
            get
            {
                var p = this.Property("VariableRange");
                return p != null && ((IConstantValueProperty)p).Value.AsBool;
            }
        }

        public bool Mnemonic
        {
            get
            {
                var p = this.Property("Mnemonic");
                return p != null && ((IConstantValueProperty)p).Value.AsBool;
            }
        }

        /// <summary>
        /// True only when the "Destination" flag is set and the device's destination lookup also
        /// confirms this parameter.
        /// </summary>
        public bool Destination
        {
            get
            {
                var destinationProperty = this.Property("Destination");
                if (destinationProperty != null)
                {
                    if (((IConstantValueProperty)destinationProperty).Value.AsBool)
                    {
                        return this.Menu.Device.LookupDestination(this);
                    }
                }

                return false;
            }
        }

        public bool Filtered
        {
            get
            {
                var property = this.Property("Filtered");
                return property != null && ((IConstantValueProperty)property).Value.AsBool;
            }
        }

        public virtual bool PseudoReadOnly
        {
            get
            {
                var p = this.Property("PseudoReadOnly");
                return p != null && ((IConstantValueProperty)p).Value.AsBool;
            }
        }

        /// <summary>
        /// Backed by the property named "NoSend".
        /// </summary>
        public bool NoDownload
        {
            get
            {
                var p = this.Property("NoSend");
                return p != null && ((IConstantValueProperty)p).Value.AsBool;
            }
        }

        public int DisplayFormat
        {
            get
            {
                var p = this.Property("DisplayFormat");
                return p == null ? 0 : ((IConstantValueProperty)p).Value.AsInt;
            }
        }

        /// <summary>
        /// Decimal precision applied by GetValue, SetValue and SetValueNoWrite when wrapping
        /// values; it is 0 when absent.
        /// </summary>
        public virtual int Precision
        {
            get
            {
                var p = this.Property("Precision");
                return p == null ? 0 : ((IConstantValueProperty)p).Value.AsInt;
            }
        }

        /// <summary>
        /// Defaults to 1 when absent.
        /// </summary>
        public int Count
        {
            get
            {
                var p = this.Property("Count");
                return p == null ? 1 : ((IConstantValueProperty)p).Value.AsInt;
            }
        }

        /// <summary>
        /// A "Type" value of 1 forces Numeric. Any other value, or no "Type" property, gives Enum
        /// for mnemonic parameters and Numeric otherwise. For example, Type 2 with Mnemonic gives
        /// Enum, and Type 1 with Mnemonic gives Numeric.
        /// </summary>
        public ParameterType Type
        {
            get
            {
                var p = this.Property("Type");
                if (p != null)
                {
                    var parameterType = ((IConstantValueProperty)p).Value.AsInt == 1 ? ParameterType.Numeric : (this.Mnemonic ? ParameterType.Enum : ParameterType.Numeric);
                    return parameterType;
                }
                else
                {
                    var parameterType = (this.Mnemonic ? ParameterType.Enum : ParameterType.Numeric);
                    return parameterType;
                }
            }
        }

        public virtual string UpdateRate
        {
            get
            {
                var p = this.Property("UpdateRate");
                if (p == null)
                {
                    return string.Empty;
                }

                return ((IStringProperty)p).Value;
            }
        }

        /// <summary>
        /// Reads and writes a value property. The getter gives 0 and the setter does nothing when
        /// the property is absent.
        /// </summary>
        public int RequestedUpdateRate
        {
            get
            {
                var p = this.Property("RequestedUpdateRate");
                if (p != null)
                {
                    return ((IValueProperty)p).Value.AsInt;
                }

                return 0;
            }

            set
            {
                var p = this.Property("RequestedUpdateRate");
                if (p != null)
                {
                    ((IValueProperty)p).Value = (PValue)value;
                }
            }
        }

        /// <summary>
        /// Switches device monitoring for this parameter's MenuNumber and ParamNumber. The request
        /// is keyed by the user's hash code and is ignored for invisible parameters or a null user.
        /// </summary>
        public void SetMonitoring(object user, bool monitoringOn)
        {
            // User is an IUSer object, however we don't need any information from it other than passing the hash code to SetMonitoring method
            if (this.Visible && user != null)
            {
                this.Menu.Device.SetMonitoring(user.GetHashCode(), monitoringOn, this.MenuNumber, this.ParamNumber);
            }
        }

        /// <summary>
        /// Asks the device using the same MenuNumber and ParamNumber pair that SetMonitoring uses.
        /// </summary>
        public bool IsMonitored
        {
            get
            {
                return this.Menu.Device.IsMonitored(this.MenuNumber, this.ParamNumber);
            }
        }

        /// <summary>
        /// A value of 0 means no unit; UnitSymbol and UnitToolTip then return empty strings without
        /// a lookup.
        /// </summary>
        public int UnitId { get; protected set; }

        /// <summary>
        /// Looks up the unit on the database device and returns its "UnitSymbol" text. The result
        /// is empty when the unit or the property is missing.
        /// </summary>
        public string UnitSymbol
        {
            get
            {
                string symbol = "";
                if (this.UnitId != 0)
                {
                    var unit = this.Menu.DatabaseDevice.LookupUnit(this.UnitId, true);
                    if (unit != null)
                    {
                        var p = unit.Property("UnitSymbol");
                        if (p != null)
                        {
                            symbol = ((IStringProperty)p).Value;
                        }
                    }
                }

                return symbol;
            }
        }

        public string UnitToolTip
        {
            get
            {
                var tip = "";
                if (this.UnitId != 0)
                {
                    var unit = this.Menu.DatabaseDevice.LookupUnit(this.UnitId, true);
                    if (unit != null)
                    {
                        var p = unit.Property("UnitToolTip");
                        if (p != null)
                        {
                            tip = ((IStringProperty)p).Value;
                        }
                    }
                }

                return tip;
            }
        }

        /// <summary>
        /// MnemonicCaption, MnemonicToolTip and MnemonicHelp are resolved from the "Value"
        /// property's current mnemonic entry. RaisePropertyChanged re-raises these three names on
        /// each value change.
        /// </summary>
        public string MnemonicCaption
        {
            get
            {
                var p = this.Property("Value");
                if (p == null)
                {
                    return "";
                }

                return ((IValueProperty)p).MnemonicValue("Caption");
            }
        }

        public string MnemonicToolTip
        {
            get
            {
                var p = this.Property("Value");
                if (p == null)
                {
                    return "";
                }

                return ((IValueProperty)p).MnemonicValue("ToolTip");
            }
        }

        public string MnemonicHelp
        {
            get
            {
                var p = this.Property("Value");
                if (p == null)
                {
                    return "";
                }

                return ((IValueProperty)p).MnemonicValue("Help");
            }
        }

        /// <summary>
        /// The three mnemonic lists return a new empty list when there is no "Value" property, so
        /// callers can enumerate without a null check.
        /// </summary>
        public IEnumerable<IEnum> MnemonicCaptionList
        {
            get
            {
                var p = this.Property("Value");
                if (p == null)
                {
                    return new List<IEnum>();
                }

                return ((IValueProperty)p).MnemonicList("Caption");
            }
        }

        public IEnumerable<IEnum> MnemonicToolTipList
        {
            get
            {
                var p = this.Property("Value");
                if (p == null)
                {
                    return new List<IEnum>();
                }

                return ((IValueProperty)p).MnemonicList("ToolTip");
            }
        }

        public IEnumerable<IEnum> MnemonicHelpList
        {
            get
            {
                var p = this.Property("Value");
                if (p == null)
                {
                    return new List<IEnum>();
                }

                return ((IValueProperty)p).MnemonicList("Help");
            }
        }

        /// <summary>
        /// Setting true also marks the owning menu. Setting false clears only this parameter and
        /// leaves the menu flag as it was.
        /// </summary>
        public bool ModifiedByUser
        {
            get
            {
                return this._isModifiedByUser;
            }

            set
            {
                this._isModifiedByUser = value;

                if (this._isModifiedByUser)
                {
                    // This is a quick route to check is any of the lists changed
                    this.Menu.IsModifiedByUser = true;
                }
            }
        }

        public IMenu ParentMenu => this.Menu;

        public object Owner => this.Menu.Owner;

        /// <summary>
        /// Mask defaults to 0, Signed to false and Size to 32 when their properties are absent.
        /// </summary>
        public int Mask
        {
            get
            {
                var p = this.Property("Mask");
                return p == null ? 0 : ((IConstantValueProperty)p).Value.AsInt;
            }
        }

        public virtual bool Signed
        {
            get
            {
                var p = this.Property("Signed");
                return p != null && ((IConstantValueProperty)p).Value.AsBool;
            }
        }

        public virtual int Size
        {
            get
            {
                var p = this.Property("Size");
                return p == null ? 32 : ((IConstantValueProperty)p).Value.AsInt;
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Standard dispose pattern: derived classes override Dispose(bool), and finalization is
        /// suppressed after the first call.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Idempotent; this base only records that disposal happened.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (this._disposed)
            {
                return;
            }

            this._disposed = true;
        }

        #endregion
    }
}
