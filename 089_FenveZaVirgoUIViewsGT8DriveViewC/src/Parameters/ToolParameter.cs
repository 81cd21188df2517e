/*
 * Wraps one drive parameter by its name, or by menu and parameter number, and looks it up again in
 * the parameter data on every member access. It therefore follows whatever parameter the data
 * currently holds under that key. Every IParameter member forwards to that lookup; when nothing is
 * found, name and numbers fall back to the key and everything else to a default. Change
 * notifications come only from the parameter found at construction, and Dispose detaches from it.
 * The virtual members let derived classes replace the forwarding and the state check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Common.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Properties;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Events;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.ToolTips;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters
{
    /// <summary>
    /// A tool view's handle on one drive parameter, found by name (or menu and parameter number) in
    /// the view's parameter data each time it is used. The drive parameter's property changes are
    /// passed on as this object's own.
    /// </summary>
    public class ToolParameter : IToolParameter, IDisposable
    {
        /// <summary>
        /// The lookup key is _parameterName when it is set, otherwise _menu and _parameter.
        /// </summary>
        private readonly IParameters _data;
        private readonly string _parameterName;
        private readonly int _menu;
        private readonly int _parameter;
        /// <summary>
        /// Kept so that Dispose unsubscribes from the same instance that was hooked, whatever
        /// GetParameter returns later.
        /// </summary>
        private IParameter _notifyingParameter;
        private string _logicErrorText;

        public ToolParameter(string parameterName, IParameters data)
        {
            _parameterName = parameterName;
            _data = data;
            // Hooking happens only here, so a parameter missing at construction is never
            // subscribed to.
            HookParameter();
        }

        [Obsolete("Use other constructor containing 'string parameterName'.")]
        public ToolParameter(int requestedMenu, int requestedParameter, IParameters data)
        {
            // With this key _parameterName stays null, which is what makes GetParameter use the
            // indexer.
            _menu = requestedMenu;
            _parameter = requestedParameter;
            _data = data;
            HookParameter();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged;

        /// <summary>
        /// The result of the last CheckParameterState.
        /// </summary>
        public UiValidStatus ParameterValidState { get; protected set; }

        /// <summary>
        /// Why the value breaks the tool's own rules; empty when it does not.
        /// </summary>
        public string LogicErrorText
        {
            get { return _logicErrorText; }
            protected set
            {
                // Equal text raises nothing, so setting the same error twice does not refresh
                // bindings.
                if (_logicErrorText != value)
                {
                    _logicErrorText = value;
                    RaisePropertyChanged(nameof(LogicErrorText));
                }
            }
        }

        /// <summary>
        /// The tooltip with the parameter's identifier, default and range.
        /// </summary>
        public object ExtendedToolTip
        {
            get
            {
                // With no drive parameter ToolTip is null as well, so this fallback returns null.
                if (GetParameter() == null)
                {
                    return ToolTip;
                }

                var builder = new SimpleToolTipBuilder(this);
                builder.Build(ToolTip);
                return builder.ToolTip;
            }
        }

        /// <summary>
        /// Valid when the drive has the parameter, Unvalidated when it has not; tools with their own
        /// rules (visibility, motor type...) override this.
        /// </summary>
        public virtual UiValidStatus CheckParameterState(object checkObject)
        {
            // The result is stored, so ParameterValidState always holds the last check; this base
            // check ignores checkObject.
            ParameterValidState = GetParameter() != null ? UiValidStatus.Valid : UiValidStatus.Unvalidated;
            return ParameterValidState;
        }

        public void RaiseParameterValueChanged()
        {
            // Raises the event with the current forwarded value, which is default(PValue) when the
            // parameter is missing.
            RaiseParameterValueChanged(Value);
        }

        public virtual void Dispose()
        {
            // A second call finds the field null and does nothing.
            if (_notifyingParameter != null)
            {
                _notifyingParameter.PropertyChanged -= OnParameter_PropertyChanged;
                _notifyingParameter = null;
            }
        }

        #region IParameter members (from the drive parameter)

        public virtual PValue Value
        {
            // Reads fall back to default(PValue), and writes are dropped when the data has no such
            // parameter; the same pattern holds for the forwarded members below.
            get { return GetParameter()?.Value ?? default(PValue); }
            set
            {
                var parameter = GetParameter();
                if (parameter != null)
                {
                    parameter.Value = value;
                }
            }
        }

        public virtual string MnemonicCaption => GetParameter()?.MnemonicCaption;

        public virtual string MnemonicHelp => GetParameter()?.MnemonicHelp;

        public virtual string MnemonicToolTip => GetParameter()?.MnemonicToolTip;

        public virtual bool ModifiedByUser
        {
            get { return GetParameter()?.ModifiedByUser ?? false; }
            set
            {
                var parameter = GetParameter();
                if (parameter != null)
                {
                    parameter.ModifiedByUser = value;
                }
            }
        }

        public IEnumerable<IProperty> Properties => GetParameter()?.Properties;
        public IProperty Property(string name) => GetParameter()?.Property(name);
        /// <summary>
        /// Name and numbers fall back to the lookup key. A wrapper built by name reports its name
        /// when the parameter is missing, with numbers 0; one built by numbers reports a null name.
        /// </summary>
        public string Name => GetParameter()?.Name ?? _parameterName;
        public int Number => GetParameter()?.Number ?? _parameter;
        public string Identifier => GetParameter()?.Identifier;
        public int MenuNumber => GetParameter()?.MenuNumber ?? _menu;
        [Obsolete("Use Number property")]
        public int ParamNumber => Number;
        public bool IsParameterPointer => GetParameter()?.IsParameterPointer ?? false;
        /// <summary>
        /// These setters, like Value's, write through only when the parameter is found.
        /// </summary>
        public string Keypad { get => GetParameter()?.Keypad; set { var p = GetParameter(); if (p != null) { p.Keypad = value; } } }
        public string Caption { get => GetParameter()?.Caption; set { var p = GetParameter(); if (p != null) { p.Caption = value; } } }
        public string ToolTip => GetParameter()?.ToolTip;
        public string Help => GetParameter()?.Help;
        public PValue Minimum => GetParameter()?.Minimum ?? default(PValue);
        public PValue Maximum => GetParameter()?.Maximum ?? default(PValue);
        public PValue Default => GetParameter()?.Default ?? default(PValue);
        public PValue GetValue() => Value;
        /// <summary>
        /// With no parameter nothing is written and NotParameterised is returned, whereas the Value
        /// setter gives no sign.
        /// </summary>
        public ValueStatus SetValue(PValue value) => GetParameter()?.SetValue(value) ?? ValueStatus.NotParameterised;
        public PValue[] Values { get => GetParameter()?.Values; set { var p = GetParameter(); if (p != null) { p.Values = value; } } }
        public DateTime Time => GetParameter()?.Time ?? default(DateTime);
        /// <summary>
        /// Flags fall back to false, so a missing parameter reads as not writeable, not readable
        /// and not visible; counts, sizes and formats fall back to 0.
        /// </summary>
        public bool Writeable => GetParameter()?.Writeable ?? false;
        public bool Readable => GetParameter()?.Readable ?? false;
        public bool Protected => GetParameter()?.Protected ?? false;
        public bool Visible => GetParameter()?.Visible ?? false;
        public bool Cloneable => GetParameter()?.Cloneable ?? false;
        public bool RatingDepedent => GetParameter()?.RatingDepedent ?? false;
        public bool NoDefault => GetParameter()?.NoDefault ?? false;
        public bool VariableRange => GetParameter()?.VariableRange ?? false;
        public bool Mnemonic => GetParameter()?.Mnemonic ?? false;
        public bool Destination => GetParameter()?.Destination ?? false;
        public bool NoDownload => GetParameter()?.NoDownload ?? false;
        public bool Filtered => GetParameter()?.Filtered ?? false;
        public bool PseudoReadOnly => GetParameter()?.PseudoReadOnly ?? false;
        public int DisplayFormat => GetParameter()?.DisplayFormat ?? 0;
        public int Precision => GetParameter()?.Precision ?? 0;
        public int Count => GetParameter()?.Count ?? 0;
        /// <summary>
        /// A missing parameter is reported as Numeric.
        /// </summary>
        public ParameterType Type => GetParameter()?.Type ?? ParameterType.Numeric;
        public string UpdateRate => GetParameter()?.UpdateRate;
        public int RequestedUpdateRate { get => GetParameter()?.RequestedUpdateRate ?? 0; set { var p = GetParameter(); if (p != null) { p.RequestedUpdateRate = value; } } }
        public int UnitId => GetParameter()?.UnitId ?? 0;
        public string UnitSymbol => GetParameter()?.UnitSymbol;
        public string UnitToolTip => GetParameter()?.UnitToolTip;
        public virtual IEnumerable<IEnum> MnemonicCaptionList => GetParameter()?.MnemonicCaptionList;
        public IEnumerable<IEnum> MnemonicToolTipList => GetParameter()?.MnemonicToolTipList;
        public IEnumerable<IEnum> MnemonicHelpList => GetParameter()?.MnemonicHelpList;
        /// <summary>
        /// Monitoring requests for a missing parameter are dropped.
        /// </summary>
        public void SetMonitoring(object user, bool monitoringOn) => GetParameter()?.SetMonitoring(user, monitoringOn);
        public IEnumerable<IGroup> Groups => GetParameter()?.Groups;
        [Obsolete]
        public IEnumerable<IParameterReference> Relationships => GetParameter()?.Relationships;
        public string Image => GetParameter()?.Image;
        public string MetaData => GetParameter()?.MetaData;
        public IMenu ParentMenu => GetParameter()?.ParentMenu;
        public object Owner => GetParameter()?.Owner;
        public int Size => GetParameter()?.Size ?? 0;
        public bool Signed => GetParameter()?.Signed ?? false;
        public int Mask => GetParameter()?.Mask ?? 0;

        #endregion

        /// <summary>
        /// The drive parameter, or null when the data has none of that name (or number).
        /// </summary>
        protected IParameter GetParameter()
        {
            // Without data every member returns its fallback, and setters do nothing.
            if (_data == null)
            {
                return null;
            }

            // A non-null name selects the name lookup, otherwise the numbers are used. The lookup
            // runs on each call, so a parameter added after construction is still found here.
            return _parameterName != null ? _data.Parameter(_parameterName) : _data[_menu, _parameter];
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            // Used both for this wrapper's own properties and for those relayed from the drive
            // parameter.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Tells bindings that every property may have changed.
        /// </summary>
        protected void RefreshAllProperties()
        {
            // An empty property name is the WPF convention for "all properties changed".
            RaisePropertyChanged(string.Empty);
        }

        protected void RaiseParameterValueChanged(PValue newValue)
        {
            ParameterValueChanged?.Invoke(this, new ParameterValueChangedEventArgs(newValue));
        }

        private void HookParameter()
        {
            _notifyingParameter = GetParameter();
            if (_notifyingParameter != null)
            {
                // Only PropertyChanged is relayed; ParameterValueChanged is raised only through
                // RaiseParameterValueChanged.
                _notifyingParameter.PropertyChanged += OnParameter_PropertyChanged;
            }
        }

        private void OnParameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Relayed with this wrapper as sender and the same property name, so bindings on the
            // wrapper update.
            RaisePropertyChanged(e.PropertyName);
        }
    }
}
