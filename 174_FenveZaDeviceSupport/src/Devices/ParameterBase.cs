/*
 * Abstract device parameter whose settings and live value are stored as named property objects in
 * a dictionary that subclasses fill. Nearly every public member looks up a property by key and
 * falls back to a fixed default when the key is absent. Reads and writes of the live value go
 * through the "Value" property and branch on whether the device is a comms value provider or a
 * file value provider. Changes raised by child properties are forwarded through a WeakEventManager
 * as this parameter's own PropertyChanged events. Unsubscribe detaches those forwarding links and
 * the database device's handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Common.Weak;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using JetBrains.Annotations;
#pragma warning disable CC0091

namespace FenveZa.DeviceSupport.Devices
{
    /// <summary>
    /// Subclasses supply Name and Number and populate the property dictionary, group list and
    /// relationship list; this base maps the parameter interfaces onto keyed lookups in those
    /// collections.
    /// </summary>
    internal abstract class ParameterBase : IParameter3
    {
        #region Private Fields

        /// <summary>
        /// Set by Dispose(bool) so that repeat calls return early.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Cache for Identifier; a null or empty value makes the next read rebuild it.
        /// </summary>
        private string _identifier;
        private bool _isModifiedByUser;

        #endregion Private Fields

        #region Protected Constructors

        /// <summary>
        /// Starts with empty collections, so every lookup returns its fallback until a subclass
        /// adds properties. Assigning ModifiedByUser goes through its setter and raises a
        /// "ModifiedByUser" change, but leaves the menu flag alone because the value is false.
        /// </summary>
        protected ParameterBase([NotNull] MenuBase menu)
        {
            Menu = menu;

            PropertiesDictionary = new Dictionary<string, IProperty>();
            GroupsList = new List<IGroup>();
            RelationshipsList = new List<IParameterReference>();
            UnitId = 0;
            ModifiedByUser = false;
        }

        #endregion Protected Constructors

        #region Internal Properties

        [NotNull]
        internal MenuBase Menu { get; set; }

        #endregion Internal Properties

        #region Protected Properties

        /// <summary>
        /// Keyed by exact property name such as "Value", "Default", "Minimum" or "Caption"; the
        /// getters below depend on these keys.
        /// </summary>
        [NotNull]
        protected IDictionary<string, IProperty> PropertiesDictionary { get; set; }

        [NotNull]
        protected List<IParameterReference> RelationshipsList { get; set; }

        [NotNull]
        protected IList<IGroup> GroupsList { get; set; }

        #endregion Protected Properties

        #region Protected Methods

        /// <summary>
        /// Removes this parameter's forwarding handler from every stored property. It also removes
        /// the database device's configuration, variable and destination change handlers from the
        /// property types that take them. The else-if chain checks TranslatableStringProperty, then
        /// FileProperty, then ConstantValueProperty, so a property matching an earlier type is not
        /// tested against the later ones.
        /// </summary>
        protected void Unsubscribe()
        {
            var device = Menu.DatabaseDevice;

            //Remove the property changed handler
            foreach (var property in PropertiesDictionary.Values)
            {
                property.PropertyChanged -= RaisePropertyChanged;
                if (property is TranslatableStringProperty)
                {
                    device.ConfigurationPropertyChanged -= ((TranslatableStringProperty)property).RaisePropertyChanged;
                }
                else if (property is FileProperty)
                {
                    device.ConfigurationPropertyChanged -= ((FileProperty)property).RaisePropertyChanged;
                }
                else if (property is ConstantValueProperty)
                {
                    device.ConfigurationPropertyChanged -= ((ConstantValueProperty)property).RaisePropertyChanged;
                    device.VariablePropertyChanged -= ((ConstantValueProperty)property).RaisePropertyChanged;
                    device.DestinationPropertyChanged -= ((ConstantValueProperty)property).RaisePropertyChanged;
                }
            }
        }

        /// <summary>
        /// Parameters flagged NoDefault are skipped. On a comms device the stored "Value" property
        /// is reset. On a file device Default is written through SetValue, which also updates any
        /// bound list. A device that is neither provider is left untouched.
        /// </summary>
        internal void DefaultCurrentValue()
        {
            if (NoDefault)
            {
                return;
            }

            if (Menu.Device.IsCommsValueProvider)
            {
                if (PropertiesDictionary.TryGetValue("Value", out var property))
                {
                    property.Reset();
                }
            }
            else if (Menu.Device.IsFileValueProvider)
            {
                SetValue(Default);
            }
        }

        /// <summary>
        /// Rewrites Default when the parameter is flagged RatingDepedent, or when its "Default"
        /// constant is model dependent. Otherwise it does nothing.
        /// </summary>
        internal void DefaultModelDependentValue()
        {
            // Model Dependent parameters always have their constants set
            if (RatingDepedent)
            {
                // This will update the new value accordingly
                SetValue(Default);
            }
            else
            {
                if (PropertiesDictionary.TryGetValue("Default", out var property))
                {
                    if (property is ConstantValueProperty cvp && cvp.IsModelDependent)
                    {
                        // This will update the new value accordingly
                        SetValue(Default);
                    }
                }
            }
        }

        /// <summary>
        /// Updates only the stored "Value" property and never calls WriteValueToValueProvider,
        /// unlike SetValue. The value is rewrapped with this parameter's Precision first. Does
        /// nothing when there is no "Value" property.
        /// </summary>
        internal void SetValueNoWrite(PValue value, bool fromLoop = false)
        {
            if (PropertiesDictionary.TryGetValue("Value", out var property))
            {
                ((ValueProperty)property).SetValue(new PValue(value, Precision), true, false, fromLoop);
            }
        }

        internal void ReattachMonitoring()
        {
            // A re-read is done only when the device reports a successful reattach and works from
            // a file. GetValue then reloads the stored value from the provider.
            if (Menu.Device.ReattachMonitoring(MenuNumber, ParamNumber) && Menu.Device.IsFileValueProvider)
            {
                // Make sure file value is correct
                GetValue();
            }
        }

        private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Menu IDs with an ASCII letter pad the parameter to two digits with no separator, so
        /// "Diag01" and "5" give "Diag015". Numeric menu IDs use a dot and three digits, so "10"
        /// and "5" give "10.005". D2 and D3 are minimum widths only, so "123" stays "123". A
        /// parameter ID that is not an integer is appended as-is with a warning, for example "10"
        /// and "x" give "10.x".
        /// </summary>
        protected static string ParameterIdentifier(string menuId, string parameterId)
        {
            var combinedId = string.Empty;

            // Some .ddf I've seen use a string based menu ID such as Diag01
            if (menuId.Any(ch => ch >= 'a' && ch <= 'z' || ch >= 'A' && ch <= 'Z'))
            {
                if (int.TryParse(parameterId, out var suffix))
                {
                    combinedId = $"{menuId}{suffix:D2}";
                }
                else
                {
                    Log.Warn("Parameter identifier contains non-numeric characters");
                    combinedId = menuId + parameterId;
                }
            }
            else
            {
                if (int.TryParse(parameterId, out var parameterNumber))
                {
                    combinedId = $"{menuId}.{parameterNumber:D3}";
                }
                else
                {
                    Log.Warn("Parameter identifier contains non-numeric characters");
                    combinedId = menuId + "." + parameterId;
                }
            }

            return combinedId;
        }

        /// <summary>
        /// Re-raises every child property change as a change of this parameter, with the same
        /// property name. For mnemonic parameters a "Value" change also raises the three Mnemonic*
        /// names, because those getters are computed from the value property.
        /// </summary>
        protected void RaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            WeakEventManager.HandleEvent("PropertyChanged", this, e);
            if (e.PropertyName == "Value")
            {
                if (Mnemonic)
                {
                    WeakEventManager.HandleEvent("PropertyChanged", this, new PropertyChangedEventArgs("MnemonicCaption"));
                    WeakEventManager.HandleEvent("PropertyChanged", this, new PropertyChangedEventArgs("MnemonicToolTip"));
                    WeakEventManager.HandleEvent("PropertyChanged", this, new PropertyChangedEventArgs("MnemonicHelp"));
                }
            }
        }

        #endregion Protected Methods

        #region Public Methods

        /// <summary>
        /// Caption already falls back to Name, so this returns Name when no caption is stored.
        /// </summary>
        public override string ToString()
        {
            return Caption;
        }

        /// <summary>
        /// A missing name yields null for reference or interface types. A stored property of
        /// another type makes the cast throw InvalidCastException.
        /// </summary>
        internal TProperty Property<TProperty>(string name) where TProperty : IProperty
        {
            return (TProperty)Property(name);
        }

        #endregion Public Methods

        #region IPropertyAccessor implementation

        /// <summary>
        /// Returns null for an unknown name; the getters below turn that into their defaults with
        /// ?. and ??.
        /// </summary>
        public IProperty Property(string name)
        {
            return PropertiesDictionary.TryGetValue(name, out var result) ? result : null;
        }

        public IEnumerable<IProperty> Properties => PropertiesDictionary.Values;

        #endregion IPropertyAccessor implementation

        #region IParameter implementation

        public abstract string Name { get; }

        public abstract int Number { get; }

        /// <summary>
        /// Built lazily from the "Id" string property, or from Number when there is no "Id". The
        /// result is cached, and the internal setter can replace it.
        /// </summary>
        public string Identifier
        {
            get
            {
                if (string.IsNullOrEmpty(_identifier))
                {
                    var idProperty = Property("Id");
                    var parameterId = idProperty != null
                        ? ((StringProperty)idProperty).Value
                        : Number.ToString();
                    _identifier = ParameterIdentifier(Menu.Identifier, parameterId);
                }

                return _identifier;
            }

            internal set => _identifier = value;
        }

        /// <summary>
        /// Returns 0 when there is no "Value" property. A comms menu number of 0 falls back to the
        /// owning menu's number. For example, CommsMenuNo 0 on menu 4 gives 4.
        /// </summary>
        public int MenuNumber
        {
            get
            {
                var menuNum = 0;
                var valueProperty = Property<ValueProperty>("Value");
                if (valueProperty != null)
                {
                    menuNum = valueProperty.CommsMenuNo;
                    if (menuNum == 0)
                    {
                        menuNum = Menu.Number;
                    }
                }

                return menuNum;
            }
        }

        /// <summary>
        /// Unlike MenuNumber, this has no fallback. MenuNumber and ParamNumber together are the key
        /// passed to the device for monitoring and bound-list lookups.
        /// </summary>
        public int ParamNumber => Property<ValueProperty>("Value")?.CommsParamNo ?? 0;

        public IEnumerable<IGroup> Groups => GroupsList;

        public IEnumerable<IParameterReference> Relationships => RelationshipsList;

        public bool IsParameterPointer => Property<IConstantValueProperty>("IsParameterPointer")?.Value.AsBool ?? false;

        /// <summary>
        /// Internal keypad comment.
        /// </summary>
        public virtual string Keypad
        {
            // Empty when there is no "Keypad" property.
            get => Property<IStringProperty>("Keypad")?.Value ?? string.Empty;
            set
            {
                // Mirrors the final keypad text onto the matching parameter of the file value
                // provider.
                void SetParameterString(IParameter parameter, string result)
                {
                    parameter.Keypad = result;
                }

                SetStringPropertyValue("Keypad", value, SetParameterString);
            }
        }

        /// <summary>
        /// Name by which the parameter is known in the language currently selected for the device.
        /// </summary>
        public virtual string Caption
        {
            // An empty or missing caption falls back to Name.
            get
            {
                // Some decoders (e.g. .ddf and .yamp) will require name to be used if no translation is available
                var result = Property<IStringProperty>("Caption")?.Value ?? string.Empty;
                if (string.IsNullOrEmpty(result))
                {
                    result = Name;
                }

                return result;
            }
            set
            {
                // Mirrors the final caption onto the matching parameter of the file value
                // provider.
                void SetParameterString(IParameter parameter, string result)
                {
                    parameter.Caption = result;
                }

                SetStringPropertyValue("Caption", value, SetParameterString);
            }
        }

        /// <summary>
        /// Acts only on overridable properties. An empty value, or one equal to the property's
        /// BaseValue under a case-sensitive compare, becomes "" and resets the override. For
        /// example, with BaseValue "Speed", setting "Speed" resets, while "Speed ref" is stored.
        /// The file provider's parameter is found by Menu.Number and Number, not by the comms
        /// numbers.
        /// </summary>
        protected void SetStringPropertyValue(string propertyName, string value, Action<IParameter, string> parameterAction)
        {
            var property = Property(propertyName);
            if (property?.Overridable == true)
            {
                string resultToBeSet = (!string.IsNullOrEmpty(value) &&
                                        string.Compare(value, ((IStringProperty)property).BaseValue, ignoreCase: false) != 0)
                    ? value
                    : "";
                if (Menu.Device.IsFileValueProvider &&
                    Menu.Device.FileValueProvider.Parameter(Menu.Number, Number) is var parameter &&
                    parameter != null)
                {
                    parameterAction(parameter, resultToBeSet);
                }

                if (string.IsNullOrEmpty(resultToBeSet))
                {
                    property.Reset();
                }
                else
                {
                    ((IStringProperty)property).Value = resultToBeSet;
                }
            }
        }

        /// <summary>
        /// Empty when there is no "ToolTip" property.
        /// </summary>
        public string ToolTip => Property<IStringProperty>("ToolTip")?.Value ?? string.Empty;

        /// <summary>
        /// Help, Image and MetaData return the file property's string value, or empty when missing.
        /// </summary>
        public string Help => Property<IFileProperty>("Help")?.Value ?? string.Empty;

        public string Image => Property<IFileProperty>("Image")?.Value ?? string.Empty;

        public string MetaData => Property<IFileProperty>("MetaData")?.Value ?? string.Empty;

        /// <summary>
        /// A missing limit reads as 0, so with both limits missing min equals max.
        /// </summary>
        private PValue GetMinimum => Property<IConstantValueProperty>("Minimum")?.Value ?? new PValue(0);

        private PValue GetMaximum => Property<IConstantValueProperty>("Maximum")?.Value ?? new PValue(0);

        /// <summary>
        /// For variable-range parameters, a minimum not below the maximum widens the range. For
        /// example, min 0 and max 0 give Minimum int.MinValue. The comparison is done on the values
        /// cast to double.
        /// </summary>
        public PValue Minimum
        {
            get
            {
                var max = GetMaximum;
                var min = GetMinimum;
                if (VariableRange && (double)min >= (double)max)
                {
                    // This actually represents full range of parameter. Implement full range range though.
                    // eg. Parameter 0.40 @ SP0005
                    min = (PValue)int.MinValue;
                }

                return min;
            }
        }

        /// <summary>
        /// Repeats the same test as Minimum, so both ends widen together and a 0/0 pair becomes
        /// int.MinValue to int.MaxValue.
        /// </summary>
        public PValue Maximum
        {
            get
            {
                var max = GetMaximum;
                var min = GetMinimum;
                if (VariableRange && (double)min >= (double)max)
                {
                    // This actually represents full range of parameter. Implement full range range though.
                    // eg. Parameter 0.44 @ SP0005
                    max = (PValue)int.MaxValue;
                }

                return max;
            }
        }

        /// <summary>
        /// 0 when there is no "Default" constant.
        /// </summary>
        public PValue Default => Property<IConstantValueProperty>("Default")?.Value ?? new PValue(0);

        /// <summary>
        /// Reads directly from the value provider, wraps the result with Precision and stores it
        /// back into the "Value" property, which can raise change events. Without a "Value"
        /// property it returns 0 with Error status.
        /// </summary>
        public PValue GetValue()
        {
            var valueProperty = Property("Value");
            PValue value;

            if (valueProperty != null)
            {
                value = new PValue(((ValueProperty)valueProperty).ReadValueFromValueProvider(), Precision);
                ((ValueProperty)valueProperty).SetValue(value, true, true, false);
            }
            else
            {
                value = new PValue(0) { Status = ValueStatus.Error };
            }

            return value;
        }

        /// <summary>
        /// Writes through the provider and returns the status the provider reports. On file devices
        /// the device's bound list for this parameter receives the caller's original value, not the
        /// precision-wrapped copy. Without a "Value" property it returns Disconnected and writes
        /// nothing.
        /// </summary>
        public ValueStatus SetValue(PValue value)
        {
            var valueProperty = Property("Value");
            if (valueProperty != null)
            {
                var result = new PValue(value, Precision);
                result = ((ValueProperty)valueProperty).WriteValueToValueProvider(result);

                // We should alsoupdate the saved parameter properties if providing
                // From a configuration provider
                if (Menu.Device.IsFileValueProvider)
                {
                    var paramId = Menu.Device.GetKey(MenuNumber, ParamNumber);
                    if (Menu.Device.BoundListDictionary.TryGetValue(paramId, out var refParam))
                    {
                        if (refParam is ListProperty refList)
                        {
                            refList.UpdateValue(value);
                        }
                    }
                }

                return result.Status;
            }

            // We can't set as we are not associated with a device
            return ValueStatus.Disconnected;
        }

        /// <summary>
        /// On comms devices this returns the stored value at once. If the property is not busy and
        /// the parameter is not monitored, it also issues a read request. A non-Ok request status
        /// replaces the returned status, but the number stays the stored one. File devices read
        /// through GetValue. The setter discards SetValue's status.
        /// </summary>
        public PValue Value
        {
            get
            {
                if (Menu.Device.IsCommsValueProvider)
                {
                    PValue result;
                    var valueProperty = Property("Value");
                    if (valueProperty != null)
                    {
                        result = ((ValueProperty)valueProperty).GetValue();

                        var isBusy = ((ValueProperty)valueProperty).UpdateBusy;
                        var performReadRequest = !isBusy && !IsMonitored;
                        Log.Trace($"Online Parameter.Value Call to {Caption} : IsMonitoring = {IsMonitored} IsBusy = {isBusy} PerformReadRequest = {performReadRequest}");

                        // Return the status based on requesting a read of the parameter
                        if (performReadRequest)
                        {
                            var status = ((ValueProperty)valueProperty).ReadValueFromValueProviderRequest();
                            if (status != ValueStatus.Ok)
                            {
                                result.Status = status;
                            }
                        }
                    }
                    else
                    {
                        result = new PValue(0m, ValueStatus.Error);
                    }

                    return result;
                }

                return GetValue();
            }
            set => SetValue(value);
        }

        public PValue[] Values
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Stored as a round-trip ("O") string. A missing or unparsable value reads as
        /// DateTime.MinValue; otherwise text without an offset is taken as UTC and the result is
        /// returned in UTC.
        /// </summary>
        public DateTime Time
        {
            get
            {
                var property = Property("Time");
                return property == null || !DateTime.TryParse(((IStringProperty)property).Value, null, System.Globalization.DateTimeStyles.AssumeUniversal, out var result)
                    ? DateTime.MinValue
                    : result.ToUniversalTime();
            }
            // Ignored when there is no "Time" property. A value of unspecified kind is treated as
            // local time by ToUniversalTime.
            internal set
            {
                var property = (IStringProperty)Property("Time");
                if (property != null)
                {
                    property.Value = value.ToUniversalTime().ToString("O");
                }
            }
        }

        /// <summary>
        /// True if writeable in the current operating mode.
        /// </summary>
        public virtual bool Writeable => Property<IConstantValueProperty>("Writeable")?.Value.AsBool ?? false;

        /// <summary>
        /// Missing boolean flags here and below read as false.
        /// </summary>
        public virtual bool Readable => Property<IConstantValueProperty>("Readable")?.Value.AsBool ?? false;

        public bool Protected => Property<IConstantValueProperty>("Protected")?.Value.AsBool ?? false;

        public virtual bool Visible => Property<IConstantValueProperty>("Visible")?.Value.AsBool ?? false;

        public virtual bool Cloneable => Property<IConstantValueProperty>("Cloneable")?.Value.AsBool ?? false;

        public bool RatingDepedent => Property<IConstantValueProperty>("RatingDepedent")?.Value.AsBool ?? false;

        public bool NoDefault => Property<IConstantValueProperty>("NoDefault")?.Value.AsBool ?? false;

        public bool VariableRange => Property<IConstantValueProperty>("VariableRange")?.Value.AsBool ?? false;

        public bool Mnemonic => Property<IConstantValueProperty>("Mnemonic")?.Value.AsBool ?? false;

        /// <summary>
        /// True only if the flag is set and the device's destination lookup also accepts this
        /// parameter.
        /// </summary>
        public bool Destination => (Property<IConstantValueProperty>("Destination")?.Value.AsBool ?? false) && Menu.Device.LookupDestination(this);

        public bool Filtered => Property<IConstantValueProperty>("Filtered")?.Value.AsBool ?? false;

        public virtual bool PseudoReadOnly => Property<IConstantValueProperty>("PseudoReadOnly")?.Value.AsBool ?? false;

        /// <summary>
        /// Backed by the "NoSend" key, not "NoDownload".
        /// </summary>
        public bool NoDownload => Property<IConstantValueProperty>("NoSend")?.Value.AsBool ?? false;

        public int DisplayFormat => Property<IConstantValueProperty>("DisplayFormat")?.Value.AsInt ?? 0;

        /// <summary>
        /// Applied to every PValue built in GetValue, SetValue and SetValueNoWrite. It defaults to
        /// 0 when missing.
        /// </summary>
        public virtual int Precision => Property<IConstantValueProperty>("Precision")?.Value.AsInt ?? 0;

        /// <summary>
        /// Defaults to 1, unlike the other integer settings, which default to 0.
        /// </summary>
        public int Count => Property<IConstantValueProperty>("Count")?.Value.AsInt ?? 1;

        /// <summary>
        /// A "Type" value of 1 gives Easy. Any other value, or no "Type" property, gives Enum for
        /// mnemonic parameters and Numeric otherwise.
        /// </summary>
        public ParameterType Type
        {
            get
            {
                var property = Property("Type");
                return property != null
                ? (((IConstantValueProperty)property).Value.AsInt == 1 ? ParameterType.Easy : (Mnemonic ? ParameterType.Enum : ParameterType.Numeric))
                : (Mnemonic ? ParameterType.Enum : ParameterType.Numeric);
            }
        }

        public virtual string UpdateRate => Property<IStringProperty>("UpdateRate")?.Value ?? string.Empty;

        public int RequestedUpdateRate
        {
            get => Property<IValueProperty>("RequestedUpdateRate")?.Value.AsInt ?? 0;
            set
            {
                // Writes are silently ignored when there is no "RequestedUpdateRate" property.
                if (Property<IValueProperty>("RequestedUpdateRate") is var requested &&
                    requested != null)
                {
                    requested.Value = (PValue)value;
                }
            }
        }

        /// <summary>
        /// Increment the monitoring count, may start poll if not already active.
        /// </summary>
        public void SetMonitoring(object user, bool monitoringOn)
        {
            // Invisible parameters and null users are ignored for both switching on and switching
            // off. The user is passed to the device as its hash code, together with MenuNumber and
            // ParamNumber.
            if (Visible && user != null)
            {
                Menu.Device.SetMonitoring(user.GetHashCode(), monitoringOn, MenuNumber, ParamNumber);
            }
        }

        /// <summary>
        /// Returns true if parameter is monitored.
        /// </summary>
        public bool IsMonitored => Menu.Device.IsMonitored(MenuNumber, ParamNumber);

        /// <summary>
        /// 0 means no unit, and UnitSymbol and UnitToolTip then return empty strings.
        /// </summary>
        public int UnitId { get; protected set; }

        public string UnitSymbol
        {
            get
            {
                var result = string.Empty;
                if (UnitId != 0)
                {
                    // The unit is looked up on the database device; a missing unit or symbol
                    // property leaves the result empty.
                    if (Menu.DatabaseDevice.LookupUnit(UnitId, true) is var uds && uds != null &&
                        uds.Property("UnitSymbol") is IStringProperty prop && prop != null)
                    {
                        result = prop.Value;
                    }
                }

                return result;
            }
        }

        public string UnitToolTip
        {
            get
            {
                var result = "";
                if (UnitId != 0)
                {
                    if (Menu.DatabaseDevice.LookupUnit(UnitId, true) is var uds && uds != null &&
                        uds.Property("UnitToolTip") is IProperty prop && prop != null)
                    {
                        result = ((IStringProperty)prop).Value;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// These Mnemonic* members are computed from the "Value" property, which is why
        /// RaisePropertyChanged re-raises them when Value changes.
        /// </summary>
        public string MnemonicCaption => Property<IValueProperty>("Value")?.MnemonicValue("Caption") ?? string.Empty;

        public string MnemonicToolTip => Property<IValueProperty>("Value")?.MnemonicValue("ToolTip") ?? string.Empty;

        public string MnemonicHelp => Property<IValueProperty>("Value")?.MnemonicValue("Help") ?? string.Empty;

        public IEnumerable<IEnum> MnemonicCaptionList => Property<IValueProperty>("Value")?.MnemonicList("Caption") ?? new List<IEnum>();

        public IEnumerable<IEnum> MnemonicToolTipList => Property<IValueProperty>("Value")?.MnemonicList("ToolTip") ?? new List<IEnum>();

        public IEnumerable<IEnum> MnemonicHelpList => Property<IValueProperty>("Value")?.MnemonicList("Help") ?? new List<IEnum>();

        /// <summary>
        /// Setting true also marks the owning menu as modified. Setting false does not clear the
        /// menu flag. A change event is raised on every set, even when the value is unchanged.
        /// </summary>
        public bool ModifiedByUser
        {
            get => _isModifiedByUser;
            set
            {
                _isModifiedByUser = value;
                if (_isModifiedByUser)
                {
                    // set menu is modified
                    Menu.IsModifiedByUser = true;
                }

                RaisePropertyChanged(this, new PropertyChangedEventArgs("ModifiedByUser"));
            }
        }

        #endregion IParameter implementation

        #region IParameter2 implementation

        public IMenu ParentMenu => Menu;

        public object Owner => Menu.Owner;

        /// <summary>
        /// Mask defaults to 0, Signed to false and Size to 32 when the constants are missing.
        /// </summary>
        public int Mask => Property("Mask") is IConstantValueProperty r && r != null ? r.Value.AsInt : 0;

        public virtual bool Signed => Property("Signed") is IConstantValueProperty r && r != null && r.Value.AsBool;

        public virtual int Size => Property("Size") is IConstantValueProperty r && r != null ? r.Value.AsInt : 32;

        /// <summary>
        /// Handlers are stored in the WeakEventManager under "PropertyChanged", and
        /// RaisePropertyChanged fires them through HandleEvent.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add => WeakEventManager.AddEventHandler(value, "PropertyChanged");
            remove => WeakEventManager.RemoveEventHandler(value, "PropertyChanged");
        }

        private WeakEventManager WeakEventManager { get; } = new WeakEventManager();

        #endregion IParameter2 implementation

        #region IParameter3 implementation

        /// <summary>
        /// Standard dispose pattern; repeat calls to Dispose(bool) return at the _disposed check.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<IParameterAssociation> AssociatedParameters { get; }

        /// <summary>
        /// With the default Size of 32 this is false. It is true only for 8 or 16 bit parameters
        /// whose DisplayFormat is 4.
        /// </summary>
        public bool IsBitSet => (Size == 8 || Size == 16) && DisplayFormat == 4;

        public IReadOnlyDictionary<int, string> BitSetCaptions { get; }

        public bool LastUpdateFromLoop { get; internal set; }

        #endregion IParameter3 implementation
    }
}
