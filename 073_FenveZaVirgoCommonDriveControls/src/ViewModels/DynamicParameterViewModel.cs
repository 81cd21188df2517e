using System;
using System.Collections.Generic;
using System.ComponentModel;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Common.Weak;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.Common.DriveControls.ViewModels
{
    /// <summary>
    /// View model for a parameter in its most simple form
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Required for cross DLL usage in MonitorListDropDown.xaml")]
    [System.Diagnostics.DebuggerDisplay("Menu={MenuNumber};Parameter={ParameterNumber};Value={Value}")]
    public class DynamicParameterViewModel : DynamicViewModelBase
    {
        private bool _isSelected;

        private bool _isVisible;

        private PValue _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicParameterViewModel"/> class
        /// </summary>
        /// <param name="parameter">The parameter represented by the view model</param>
        public DynamicParameterViewModel(IParameter parameter)
        {
            // A new view model passes the filters and is not monitored until SetMonitoring is
            // called.
            CurrentlyFiltered = true;
            IsViewed = false;
            Parameter = parameter;
            // The visibility is cached so the "Visible" handler can tell a real change from a
            // repeated notification.
            _isVisible = parameter.Visible;
            // The value starts at the parameter's default, not its live value, and is only read
            // from the parameter once monitoring is switched on or a "Value" change arrives.
            _value = Parameter.Default;
            // This subscription is removed in Dispose; the view model must be disposed to let go
            // of the parameter's handler.
            Parameter.PropertyChanged += OnParameterPropertyChanged;
        }

        /// <summary>
        /// Raised when the dynamic parameter changes either its visibility or value
        /// </summary>
        public event EventHandler DynamicParameterChanged
        {
            // Subscribers are held by the WeakEventManager, so listening to this event does not
            // keep the listener alive.
            add { WeakEventManager.AddEventHandler(value); }
            remove { WeakEventManager.RemoveEventHandler(value); }
        }

        /// <summary>
        /// Gets an indexed parameter based upon a key
        /// </summary>
        /// <param name="key">The index of the parameter required</param>
        /// <returns>The indexed parameter</returns>
        public override object this[string key]
        {
            get
            {
                // Anything stored under the key that is not an IParameter reads back as null.
                return base[key] as IParameter;
            }

            set
            {
                // Only objects that raise PropertyChanged are stored; any other value leaves null
                // under the key.
                var completeParameter = value as INotifyPropertyChanged;
                if (completeParameter != null)
                {
                    // Setting the same key again subscribes again, so a repeated assignment makes
                    // the handler run more than once per change.
                    completeParameter.PropertyChanged += OnAddedParameterPropertyChanged;
                }

                base[key] = completeParameter;
            }
        }

        private WeakEventManager WeakEventManager { get; } = new WeakEventManager();

        /// <summary>
        /// Gets the parameter menu number
        /// </summary>
        public int MenuNumber
        {
            get
            {
                return Parameter.MenuNumber;
            }
        }

        /// <summary>
        /// Gets the parameter number
        /// </summary>
        public int ParameterNumber
        {
            get
            {
                return Parameter.Number;
            }
        }

        /// <summary>
        /// Gets whether the parameter is cloneable
        /// </summary>
        public bool Cloneable
        {
            get
            {
                return Parameter.Cloneable;
            }
        }

        /// <summary>
        /// Gets a list of the parameter categories
        /// </summary>
        public IEnumerable<string> Categories
        {
            get
            {
                var groups = new List<string>();
                foreach (IGroup group in Parameter.Groups)
                {
                    if (!string.IsNullOrEmpty(group.Caption))
                    {
                        groups.Add(group.Caption);
                    }
                }

                return groups;
            }
        }

        /// <summary>
        /// Gets the parameter value
        /// </summary>
        public PValue Value
        {
            get
            {
                return _value;
            }

            set
            {
                // Equal values raise nothing, which keeps repeated "Value" notifications from
                // refreshing the dependent properties.
                if (!_value.Equals(value))
                {
                    _value = value;
                    // IsValueStatusOK, IsDefault and AreValuesDifferent are all computed from
                    // Value, so each one is raised along with it.
                    RaisePropertyChanged(() => Value);
                    RaisePropertyChanged(() => IsValueStatusOK);
                    RaisePropertyChanged(() => IsDefault);
                    RaisePropertyChanged(() => AreValuesDifferent);
                }
            }
        }

        /// <summary>
        /// Gets the parameter help string
        /// </summary>
        public string Help
        {
            get
            {
                return Parameter.Help;
            }
        }

        /// <summary>
        /// Gets the minimum value of the parameter
        /// </summary>
        public PValue Minimum
        {
            get
            {
                return Parameter.Minimum;
            }
        }

        /// <summary>
        /// Gets the maximum value of the parameter
        /// </summary>
        public PValue Maximum
        {
            get
            {
                return Parameter.Maximum;
            }
        }

        /// <summary>
        /// Gets the default value of the parameter
        /// </summary>
        public PValue Default
        {
            get
            {
                return Parameter.Default;
            }
        }

        /// <summary>
        /// Gets how frequently the parameter value updates
        /// </summary>
        public string Update
        {
            get
            {
                return Parameter.UpdateRate;
            }
        }

        /// <summary>
        /// Gets the parameter unit
        /// </summary>
        public string UnitSymbol
        {
            get
            {
                return Parameter.UnitSymbol;
            }
        }

        /// <summary>
        /// Gets the parameter type
        /// </summary>
        public string Type
        {
            get
            {
                return Parameter.Type.ToString();
            }
        }

        /// <summary>
        /// Gets the content for a parameter popup tooltip
        /// </summary>
        public string ToolTip
        {
            get
            {
                return Parameter.ToolTip;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter is writeable
        /// </summary>
        public bool Writeable
        {
            get
            {
                return Parameter.Writeable;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter is readable
        /// </summary>
        public bool Readable
        {
            get
            {
                return Parameter.Readable;
            }
        }

        /// <summary>
        /// Gets the parameter mnemonic caption
        /// </summary>
        public string MnemonicCaption
        {
            get
            {
                return Parameter.MnemonicCaption;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter value status is 0 i.e. no error
        /// </summary>
        public bool IsValueStatusOK
        {
            get
            {
                return Value.StatusOk;
            }
        }

        /// <summary>
        /// Gets the parameter represented by this view model
        /// </summary>
        public IParameter Parameter { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this parameter view model currently passes any applied filters
        /// </summary>
        public bool CurrentlyFiltered { get; set; }

        /// <summary>
        /// Gets a value indicating whether the parameter value and a clone parameter value differ
        /// </summary>
        public bool AreValuesDifferent
        {
            get
            {
                // With no linked copies the loop never runs and the result is false.
                bool allEqual = true;
                foreach (string key in DynamicProperties)
                {
                    // Every dynamic property is expected to hold an IParameter; a null entry
                    // throws here.
                    IParameter comparisonParam = this[key] as IParameter;
                    if (!Value.Equals(comparisonParam.Value))
                    {
                        allEqual = false;
                        break;
                    }
                }

                return !allEqual;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter is being monitored
        /// </summary>
        public bool IsViewed { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the parameter is the default value and therefore normally not worth showing in
        /// CustomiseListDropDown
        /// </summary>
        public bool IsDefault
        {
            get
            {
                // A parameter with NoDefault always counts as default, so it is treated as not
                // worth showing.
                if (Parameter.NoDefault
                    || Parameter.Default.Equals(Value))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Decide if the associated parameter is at its default value
        /// </summary>
        /// <param name="key">Associated parameter key</param>
        /// <returns>True if parameter is at default</returns>
        public bool IsAssociatedParameterDefault(string key)
        {
            IParameter assocParam = this[key] as IParameter;
            // The == here compares PValue with its operator, whereas the other comparisons call
            // Equals.
            return Parameter.NoDefault || (assocParam != null && assocParam.Value == Parameter.Default);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this is selected in an underlying parent list
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                // No equality check, so setting the same value still raises both notifications.
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                WeakEventManager.HandleEvent(nameof(DynamicParameterChanged), this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets the parameter slot number
        /// </summary>
        public int SlotNumber
        {
            get
            {
                // Slot 0 is returned for virtual devices, for owners that are not devices, for
                // parameters with no parent menu and for IP address menus.
                var device = Parameter.Owner as IDevice;
                if (device != null
                    && device.Type != DeviceType.Virtual
                    && Parameter.ParentMenu != null
                    && Parameter.ParentMenu.Type != MenuSubType.IPAddress)
                {
                    return device.SlotNumber;
                }

                return 0;
            }
        }

        /// <summary>
        /// Sets the monitor/viewed state for this parameter
        /// </summary>
        /// <param name="user">The user instance setting the monitor state</param>
        /// <param name="monitoringOn">Whether monitoring is to be switched on or off</param>
        public void SetMonitoring(object user, bool monitoringOn)
        {
            // The linked copies switch monitoring together with the main parameter, so they keep
            // updating alongside it.
            IsViewed = monitoringOn;
            Parameter.SetMonitoring(user, monitoringOn);
            foreach (string key in DynamicProperties)
            {
                ((IParameter)this[key]).SetMonitoring(user, monitoringOn);
            }

            if (monitoringOn)
            {
                // Turning monitoring off keeps the last value; only turning it on pulls the
                // current one.
                Value = Parameter.Value;
            }
        }

        /// <summary>
        /// calls notification of values different
        /// </summary>
        public void CheckAreValuesDifferent()
        {
            RaisePropertyChanged(() => AreValuesDifferent);
        }

        /// <summary>
        /// redraws the custom captions for all target parameters
        /// </summary>
        internal void RefreshTargetCaptions()
        {
            RaisePropertyChanged(() => Parameter);
        }

        /// <summary>
        /// event handler for parameter property changes
        /// </summary>
        /// <param name="sender">The instance raising the event</param>
        /// <param name="e">The event data</param>
        protected virtual void OnParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                if (Parameter != null)
                {
                    // The null check covers notifications that arrive after Dispose has cleared
                    // Parameter.
                    Value = Parameter.Value;
                }
            }
            else if (e.PropertyName == "Visible")
            {
                // A null Parameter counts as not visible, so a cached true flips here too.
                if (Parameter?.Visible != _isVisible)
                {
                    _isVisible = !_isVisible;
                    // Value changes go out as PropertyChanged, while visibility changes go only
                    // through DynamicParameterChanged.
                    WeakEventManager.HandleEvent(nameof(DynamicParameterChanged), this, EventArgs.Empty);
                }
            }
            else
            {
                // Any other parameter property is forwarded under the same name, which lets
                // bindings to the pass-through getters refresh.
                RaisePropertyChanged(e.PropertyName);
            }
        }

        /// <summary>
        /// Event handler for changes to the added view model properties
        /// </summary>
        /// <param name="sender">The instance calling the handler</param>
        /// <param name="e">The event data</param>
        protected virtual void OnAddedParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change on any linked copy refreshes every dynamic key, not just the one that
            // sent it.
            foreach (string key in DynamicProperties)
            {
                _ = this[key];
                RaisePropertyChanged(key);
            }

            if (e.PropertyName == "Value")
            {
                RaisePropertyChanged(() => AreValuesDifferent);
            }
        }

        /// <inheritdoc/>
        public override void Dispose()
        {
            if (Parameter != null)
            {
                // Unsubscribing first keeps a late notification from calling back into a view
                // model whose Parameter is null.
                Parameter.PropertyChanged -= OnParameterPropertyChanged;
                Parameter = null;
            }

            foreach (string key in DynamicProperties)
            {
                var linkedParameter = base[key] as INotifyPropertyChanged;
                if (linkedParameter != null)
                {
                    linkedParameter.PropertyChanged -= OnAddedParameterPropertyChanged;
                }
            }

            base.Dispose();
        }
    }
}
