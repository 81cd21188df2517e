using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using FenveZa.Common.Utils.General;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.UI.Views;
using FenveZa.UICommon.WPFUserControls.Converters;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Converters;
using FenveZa.Virgo.Views.Options.SafetyViews.Converters.ParameterConverters;
using FenveZa.Virgo.Views.Options.SafetyViews.Documents;
using FenveZa.Virgo.Views.Options.SafetyViews.Extensions;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Factories;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Properties;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Parameters
{
    /// <summary>
    /// View fed parameter class for the safety parameters.
    /// </summary>
    public class SafetyParameter : ParameterViewModelBase, ISafetyParameter, ICachedToolParameter, IDocumentationLine, IUserUnitObject
    {
        /// <summary>
        /// Defines the Parameter Value to set to True.
        /// </summary>
        public const int True = 1;

        /// <summary>
        /// Defines the Parameter Value to set to False.
        /// </summary>
        public const int False = 0;

        /// <summary>
        /// Defines the logger instance.
        /// </summary>
        private static readonly Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Defines the 'safe boolean' parameter type code.
        /// </summary>
        private const int SafeBoolean = 1;

        /// <summary>
        /// Defines the 'safe integer' parameter type code.
        /// </summary>
        private const int SafeInt = 2;

        /// <summary>
        /// Defines the 'input selector' parameter type code.
        /// </summary>
        private const int BooleanSelector = 3;

        /// <summary>
        /// Defines the 'safe input selector' parameter type code.
        /// </summary>
        private const int SafeBooleanSelector = 4;

        /// <summary>
        /// Defines the 'safe system input selector' parameter type code.
        /// </summary>
        private const int SafeBooleanGlobalSelector = 5;

        /// <summary>
        /// Defines the 'safe system auto input selector' parameter type code.
        /// </summary>
        private const int SafeBooleanGlobalAutoSelector = 6;

        /// <summary>
        /// Defines the 'safe disable selector' parameter type code.
        /// </summary>
        private const int SafeBooleanDisableSelector = 7;

        /// <summary>
        /// Defines the 'safe integer disable selector' parameter type code.
        /// </summary>
        private const int SafeIntDisableSelector = 8;

        /// <summary>
        /// Defines the 'system input selector' parameter type code.
        /// </summary>
        private const int BooleanGlobalSelector = 9;

        /// <summary>
        /// Defines the 'system auto input selector' parameter type code.
        /// </summary>
        private const int BooleanGlobalAutoSelector = 10;

        /// <summary>
        /// Defines the 'disable selector' parameter type code.
        /// </summary>
        private const int BooleanDisableSelector = 11;

        /// <summary>
        /// Defines the 'system disable selector' parameter type code.
        /// </summary>
        private const int BooleanGlobalDisableSelector = 12;

        /// <summary>
        /// Defines the cached value.
        /// </summary>
        private PValue _cachedValue;
        
        /// <summary>
        /// Defines the device value.
        /// </summary>
        private PValue _deviceValue;

        /// <summary>
        /// Defines the online value
        /// </summary>
        private PValue _onlineValue;
        
        /// <summary>
        /// Defines the mnemonic caption for the selected value.
        /// </summary>
        private string _mnemonicCaption;

        /// <summary>
        /// Defines the mnemonic help for the selected value.
        /// </summary>
        private string _mnemonicHelp;

        /// <summary>
        /// Defines the mnemonic tool tip for the selected value.
        /// </summary>
        private string _mnemonicToolTip;

        /// <summary>
        /// Defines the logic error text or null.
        /// </summary>
        private string _logicErrorText;

        /// <summary>
        /// Defines the weakly referenced <see cref="Context"/>.
        /// </summary>
        private readonly WeakReference _contextWeakReference = new WeakReference(null);

        /// <summary>
        /// The context name.
        /// </summary>
        private string _contextName;

        /// <summary>
        /// The override context name.
        /// </summary>
        private string _overrideContextName;

        /// <summary>
        /// The override caption.
        /// </summary>
        private string _overrideCaption;

        /// <summary>
        /// The override tool tip.
        /// </summary>
        private string _overrideToolTip;

        /// <summary>
        /// The user unit.
        /// </summary>
        private UserUnit _userUnit;
        
        /// <summary>
        /// Holds the overridden mnemonic captions.
        /// </summary>
        private IEnumerable<IEnum> _overriddenMnemonicCaptions;

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyParameter"/> class.
        /// </summary>
        /// <param name="parameterName">The parameter identifier name.</param>
        /// <param name="data">The parameter collection.</param>
        /// <param name="context">The context to which the parameter belongs (Input ViewModel, Output ViewModel, Reset ViewModel, function viewmodel).</param>
        internal SafetyParameter(string parameterName, IParameters data, object context)
            : base(parameterName, data)
        {
            Requires.NotNull(data, "data");
            Requires.NotNullOrEmpty(parameterName, "parameterName");

            // Context is set before the override strings are initialised; the Context setter
            // itself only touches the weak reference and the context name.
            this.Context = context;
            this._overrideCaption = string.Empty;
            this._overrideToolTip = string.Empty;
            this._overrideContextName = string.Empty;
            this._contextName = string.Empty;

            try
            {
                // Only a parameter that exists in the collection gets its cached and device
                // values; otherwise both keep their defaults and the parameter is hidden.
                if (this.GetParameter() != null)
                {
                    // Cache and device value start equal, and ModifiedByUser is then reset, so a
                    // new parameter is never seen as edited.
                    this._deviceValue = base.Value;
                    this._cachedValue = this._deviceValue;
                    this.UpdateMnemonics();
                    this.ModifiedByUser = false;
                }
                else
                {
                    this.ParameterValidState = UiValidStatus.Hidden;
                }
            }
            catch (Exception ex)
            {
                // A failure here is only traced; the object still exists, with whatever state was
                // set before the exception.
                Logger.Trace("Failed to create parameter: " + ex.Message);
            }
        }

        /// <summary>
        /// Occurs when the parameter value is changed.
        /// </summary>
        public event EventHandler<ParameterValueChangedEventArgs> ParameterValueChanged;
        
        /// <summary>
        /// Gets or sets the user unit.
        /// </summary>
        public UserUnit UserUnit
        {
            get
            {
                return this._userUnit;
            }

            set
            {
                if (value == this._userUnit)
                {
                    return;
                }

                this._userUnit = value;
                // Minimum, Maximum, Value, Precision and Default are raised as well because their
                // display depends on the user unit.
                this.RaisePropertyChanged("UserUnit");
                this.RaisePropertyChanged("Minimum");
                this.RaisePropertyChanged("Maximum");
                this.RaisePropertyChanged("Value");
                this.RaisePropertyChanged("Precision");
                this.RaisePropertyChanged("Default");
            }
        }

        /// <summary>
        /// Gets the logic error text.
        /// </summary>
        public override string LogicErrorText 
        { 
            get
            {
                return this._logicErrorText;
            }

            protected set
            {
                this._logicErrorText = value;
                this.RaisePropertyChanged("LogicErrorText");
            }
        }

        /// <summary>
        /// Gets the parameter address.
        /// </summary>
        public PValue Address
        {
            get
            {
                // Builds the address as menu plus parameter over 1000, e.g. menu 12, parameter 34
                // gives 12.034; decimal division keeps the three fractional digits exact.
                return new PValue(this.MenuNumber + (decimal)this.ParamNumber / 1000);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter is an input parameter.
        /// </summary>
        public bool IsBoundaryInput
        {
            get
            {
                return this.Context is ViewModels.Setup.InputsViewModel;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter is an output parameter.
        /// </summary>
        public bool IsBoundaryOutput
        {
            get
            {
                return this.Context is ViewModels.Setup.OutputsViewModel || this.Context is BoundaryOutputs.BoundaryOutput;
            }
        }

        /// <summary>
        /// Gets the context to which the parameter belongs (Input ViewModel, Output ViewModel, Reset ViewModel, function viewmodel).
        /// </summary>
        public object Context
        {
            get
            {
                // The context is held weakly, so this can return null once the owning view model
                // has been collected.
                return this._contextWeakReference.Target;
            }

            set
            {
                // The cached context name is cleared only when the context changes, so ContextName
                // is worked out again for the new context.
                if (this.Context != value)
                {
                    this._contextWeakReference.Target = value;
                    this._contextName = string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets the caption for the parameter in the context view model using the format [Context] [Menu Name].[Parameter Caption]
        /// </summary>
        public string FullContextCaption
        {
            get
            {
                return string.Format("{0} {1}.{2}", this.ContextName, this.ParentMenu.Caption, this.Caption);
            }
        }

        /// <summary>
        /// Gets the caption for the parameter in the context view model using the format [Context] [Parameter Caption]
        /// </summary>
        public string ContextCaption
        {
            get
            {
                return string.Format("{0} {1}", this.ContextName, this.Caption);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parent menu belongs to one of the known safety groups.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                var validGroup = false;
                foreach (var group in this.ParentMenu.Groups)
                {
                    // FUNCTION_ groups count only when the context is a function view model; every
                    // other prefix counts whatever the context.
                    if (group.Name.StartsWith("FUNCTION_") && this.Context is ViewModels.SetupFunctions.FunctionBase)
                    {
                        validGroup = true;
                        break;
                    }

                    if (group.Name.StartsWith("INPUT_"))
                    {
                        validGroup = true;
                        break;
                    }

                    if (group.Name.StartsWith("OUTPUT_"))
                    {
                        validGroup = true;
                        break;
                    }

                    if (group.Name.StartsWith("SYSTEM_"))
                    {
                        validGroup = true;
                        break;
                    }

                    if (group.Name.StartsWith("RESET_"))
                    {
                        validGroup = true;
                        break;
                    }

                    if (group.Name.StartsWith("ENCODER_"))
                    {
                        validGroup = true;
                        break;
                    }

                    if (group.Name.StartsWith("NETWORK_"))
                    {
                        validGroup = true;
                        break;
                    }

                    if (group.Name.StartsWith("EXECUTION_"))
                    {
                        validGroup = true;
                        break;
                    }

                    if (group.Name.StartsWith("SCOPE_"))
                    {
                        validGroup = true;
                        break;
                    }
                }

                return validGroup;
            }
        }

        /// <summary>
        /// Gets the caption for the current context.
        /// </summary>
        public string ContextName
        {
            get
            {
                // An empty result is not cached and is looked up again on every read.
                if (!string.IsNullOrEmpty(this._overrideContextName))
                {
                    return this._overrideContextName;
                }

                if (string.IsNullOrEmpty(this._contextName))
                {
                    this._contextName = Extensions.ParameterExtensions.ContextName(this, this.Context);
                }

                return this._contextName;
            }

            set => this._overrideContextName = value;
        }

        /// <summary>
        /// Gets the caption with the parameter's identifier, "Caption (Identifier)".
        /// </summary>
        public string AlternativeCaption => string.Format("{0} ({1})", this.Caption, this.Identifier);

        /// <summary>
        /// Gets the device the parameter belongs to.
        /// </summary>
        public FenveZa.Devices.IDevice ParentDevice => this._device;

        /// <summary>
        /// Gets the name of the Parameter.
        /// </summary>
        /// <value>
        /// The name of the Parameter.
        /// </value>
        public override string Caption
        {
            get
            {
                // An empty override, which is the starting value, falls back to the base caption;
                // a null override would throw here.
                if (this._overrideCaption.Length > 0)
                {
                    return this._overrideCaption;
                }

                return base.Caption;
            }
        }

        /// <summary>
        /// Gets or sets the override caption.
        /// </summary>
        /// <value> The override caption.</value>
        public string OverrideCaption
        {
            set
            {
                this._overrideCaption = value;
            }
        }

        /// <summary>
        /// Gets an optional tool-tip for the parameter
        /// </summary>
        public override string ToolTip
        {
            get
            {
                // An empty override falls back to the base tool tip; a null override would throw
                // here.
                if (this._overrideToolTip.Length > 0)
                {
                    return this._overrideToolTip;
                }

                return base.ToolTip;
            }
        }

        /// <summary>
        /// Gets or sets the new tool tip.
        /// </summary>
        public string OverrideToolTip
        {
            set
            {
                this._overrideToolTip = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the parameter has boolean mnemonics.
        /// </summary>
        public bool HasBooleanMnemonics { get; set; }

        /// <summary>
        /// Gets the mnemonics captions for all mnemonics associated with the parameter.
        /// </summary>
        public override IEnumerable<IEnum> MnemonicCaptionList
        {
            get
            {
                return this._overriddenMnemonicCaptions ?? base.MnemonicCaptionList;
            }
        }

        public override UiValidStatus CheckParameterState(object checkObject)
        {
            // The factory check sets the state from the parameter alone; a UiValidStatus argument
            // is used as the state only when the parameter exists and is visible.
            if (checkObject is ParameterFactory)
            {
                var parameterType = this.GetParameter();
                if (parameterType == null)
                {
                    this.ParameterValidState = UiValidStatus.Unvalidated;
                }
                else if (!parameterType.Visible)
                {
                    this.ParameterValidState = UiValidStatus.Hidden;
                }
                else
                {
                    this.ParameterValidState = UiValidStatus.Valid;
                }
            }
            else if (checkObject is UiValidStatus)
            {
                var parameterType = this.GetParameter();
                if (parameterType == null)
                {
                    this.ParameterValidState = UiValidStatus.Unvalidated;
                }
                else if (!parameterType.Visible)
                {
                    this.ParameterValidState = UiValidStatus.Hidden;
                }
                else
                {
                    this.ParameterValidState = (UiValidStatus)checkObject;
                }
            }
            else
            {
                // Any other argument type marks the parameter invalid.
                this.ParameterValidState = UiValidStatus.Invalid;
            }

            this.RaisePropertyChanged("ParameterValidState");

            // Every public property is raised after the state change, so the whole binding is
            // refreshed.
            this.RefreshAllProperties();

            return this.ParameterValidState;
        }

        /// <summary>
        /// Raises the ParameterValueChanged event.
        /// </summary>
        public void RaiseParameterValueChanged()
        {
            this.RaiseParameterValueChanged(this.Value);
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return string.Format(
                "{0} ({1}) = {2}",
                this.Name,
                this.Identifier,
                this.Value.AsDecimal);
        }

        /// <summary>
        /// Causes any property awaiting a refresh to issue a PropertyChanged.
        /// </summary>
        protected void RefreshAllProperties()
        {
            // MnemonicCaptionList is left out, probably to avoid rebuilding selection lists bound
            // to it on every refresh.
            foreach (PropertyInfo pi in this.GetType().GetProperties().Where(propertyInfo => propertyInfo.Name != "MnemonicCaptionList"))
            {
                this.RaisePropertyChanged(pi.Name);
            }
        }

        /// <summary>
        /// Raises the ParameterValueChanged event.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        protected virtual void RaiseParameterValueChanged(PValue newValue)
        {
            this.ParameterValueChanged?.Invoke(this, new ParameterValueChangedEventArgs(newValue));
        }

        /// <summary>
        /// Gets or sets the value of the parameter. The view reads and writes to this view model as with any
        /// other parameter. The value that is set is stored and not written to the drive until the
        /// user chooses to commit the changes. Setting Value does not cause the value to validate.
        /// </summary>
        public override PValue Value
        {
            get
            {
                return this._cachedValue;
            }

            set
            {
                // Setting the value it already holds raises no events and leaves ModifiedByUser
                // unchanged.
                if (this._cachedValue != value)
                {
                    // A LowerThanMin status resets the value to the default rather than clamping
                    // it; anything else outside the range is clamped to Minimum or Maximum.
                    if (value.Status == ValueStatus.LowerThanMin)
                    {
                        this._cachedValue = this.Default;
                    }
                    else if (value < this.Minimum)
                    {
                        this._cachedValue = this.Minimum;
                    }
                    else if (value > this.Maximum)
                    {
                        this._cachedValue = this.Maximum;
                    }
                    else
                    {
                        this._cachedValue = value;
                    }

                    // ModifiedByUser tracks the difference from the last committed device value,
                    // so editing back to the device value clears it.
                    this.ModifiedByUser = this._cachedValue != this._deviceValue;
                    this.UpdateMnemonics();

                    this.RaisePropertyChanged("Value");
                    // The event carries the clamped cached value, which may differ from the value
                    // that was passed in.
                    this.RaiseParameterValueChanged(this._cachedValue);
                }
            }
        }

        /// <summary>
        /// Gets the caption for the chosen mnemonic if the parameter has a mnemonic view.
        /// </summary>
        public override string MnemonicCaption
        {
            get
            {
                return this._mnemonicCaption;
            }
        }

        /// <summary>
        /// Gets the help for the chosen mnemonic if the parameter has a mnemonic view.
        /// </summary>
        public override string MnemonicHelp
        {
            get
            {
                return this._mnemonicHelp;
            }
        }

        /// <summary>
        /// Gets the tool-tip for the chosen mnemonic if the parameter has a mnemonic view.
        /// This property is used to override the parameter tool-tip.
        /// </summary>
        public override string MnemonicToolTip
        {
            get
            {
                return this._mnemonicToolTip;
            }
        }

        /// <summary>
        /// Gets a value indicting whether the parameter has been modified by the user.
        /// </summary>
        public sealed override bool ModifiedByUser { get; set; }

        /// <summary>
        /// Commits the changes by writing the value to the grouped parameters.
        /// </summary>
        /// <returns>The result of the write operation.</returns>
        public ValueStatus Commit()
        {
            // Returns Unknown when there is nothing to commit; no write happens.
            var result = ValueStatus.Unknown;
            if (this.ModifiedByUser)
            {
                result = this.SetValue(this._cachedValue);
                // A negative status counts as a failed write and keeps the parameter marked as
                // modified so a later commit tries again.
                this.ModifiedByUser = result < 0;
                // For these two statuses the written value may not read back as the cached one, so
                // the cache is reloaded before it becomes the device value.
                if (result == ValueStatus.WriteOnlyParam || result == ValueStatus.MenuUnapplied)
                {
                    this._cachedValue = this.GetValue();
                }

                // After a successful write the cache is taken as the device value; a failed write
                // keeps the previous device value, so UndoChanges returns to it.
                if (result >= 0)
                {
                    this._deviceValue = this._cachedValue;
                }
            }

            return result;
        }

        /// <summary>
        /// Undoes any changes made to the parameter since last commit.
        /// </summary>
        public void UndoChanges()
        {
            // This goes through the Value setter, so the device value is clamped again and change
            // events fire as for a user edit.
            this.Value = this._deviceValue;
        }

        /// <summary>
        /// Sets the default value for the parameter. This is passed to the view model and changes made by
        /// calling this method needs to be committed afterwards to write them to the device.
        /// </summary>
        public void DefaultValue()
        {
            // Like any edit, this stays in the cache until Commit is called.
            this.Value = this.Default;
        }

        /// <summary>
        /// Refreshes the cached value from the device.
        /// </summary>
        public void RefreshCachedValue()
        {
            // The device value is taken from the base value first so that, once Value is assigned,
            // ModifiedByUser comes out false.
            this._deviceValue = base.Value;
            this.Value = this._deviceValue;
        }

        /// <summary>
        /// Restricts the mnemonics.
        /// </summary>
        /// <param name="validMnemonicIds">The valid mnemonic ids.</param>
        internal void RestrictMnemonics(long[] validMnemonicIds)
        {
            // The filter is lazy and reads the base list each time it is enumerated; ids that are
            // not in the base list are simply ignored.
            this._overriddenMnemonicCaptions = base.MnemonicCaptionList.Where(m => validMnemonicIds.Contains(m.Value));
            this.RaisePropertyChanged("MnemonicCaptionList");
        }

        /// <summary>
        /// Restores the standard mnemonics.
        /// </summary>
        internal void RestoreStandardMnemonics()
        {
            this._overriddenMnemonicCaptions = null;
            this.RaisePropertyChanged("MnemonicCaptionList");
        }

        /// <summary>
        /// Overrides the mnemonics.
        /// </summary>
        /// <param name="mnemonicCaptions">The restricted Mnemonic Captions.</param>
        protected void OverrideMnemonics(IEnumerable<IEnum> mnemonicCaptions)
        {
            this._overriddenMnemonicCaptions = mnemonicCaptions;
            // The chosen captions are worked out again against the new list before bound elements
            // are told about it.
            this.UpdateMnemonics();
            //// Alert any bound elements that new mnemonic captions are available.
            this.RaisePropertyChanged("MnemonicCaptionList");
        }

        /// <summary>
        /// Validates that the value in the grouped parameters is equal to the device value and logs a warning if it is not, and returns false.
        /// </summary>
        /// <returns>True if the two values are same; otherwise false.</returns>
        internal bool ValidateDeviceValue()
        {
            var value = base.Value;
            // This is a check only; it logs the mismatch and changes no state.
            if (value != this._deviceValue)
            {
                Logger.Warn(
                    string.Format(
                        "Parameter {0} has a value {1} in the underlying view model, but device value {2} and cache value {3} in the Safety Setup cache.",
                        this.Identifier,
                        value,
                        this._deviceValue,
                        this._cachedValue));

                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates the mnemonic captions.
        /// </summary>
        private void UpdateMnemonics()
        {
            this.UpdateMnemonicCaption();
            this.UpdateMnemonicHelp();
            this.UpdateMnemonicToolTip();
        }

        /// <summary>
        /// Updates the mnemonic caption only.
        /// </summary>
        private void UpdateMnemonicCaption()
        {
            // When no entry matches, the previous caption is kept rather than cleared.
            var match = this.MnemonicCaptionList?.FirstOrDefault(c => (PValue)c.Value == this._cachedValue);
            if (match != null && this._mnemonicCaption != match.Name)
            {
                this._mnemonicCaption = match.Name;
                this.RaisePropertyChanged("MnemonicCaption");
            }
        }

        /// <summary>
        /// Updates the mnemonic help only.
        /// </summary>
        private void UpdateMnemonicHelp()
        {
            var match = this.MnemonicHelpList?.FirstOrDefault(c => (PValue)c.Value == this._cachedValue);
            if (match != null && this._mnemonicHelp != match.Name)
            {
                this._mnemonicHelp = match.Name;
                this.RaisePropertyChanged("MnemonicHelp");
            }
        }

        /// <summary>
        /// Updates the mnemonic tooltip only.
        /// </summary>
        private void UpdateMnemonicToolTip()
        {
            var match = this.MnemonicToolTipList?.FirstOrDefault(c => (PValue)c.Value == this._cachedValue);
            if (match != null && this._mnemonicToolTip != match.Name)
            {
                this._mnemonicToolTip = match.Name;
                this.RaisePropertyChanged("MnemonicToolTip");
            }
        }

        /// <summary>
        /// Gets the safe parameter use code.
        /// </summary>
        public SafeParameterUse SafeParameterUse
        {
            get
            {
                var useCode = 0;
                // Each FB_PU_n group sets bit n of the use code; a repeated group would be added
                // twice.
                foreach (var group in this.Groups)
                {
                    switch (group.Name)
                    {
                        case "FB_PU_0":
                            useCode += 1;
                            break;
                        case "FB_PU_1":
                            useCode += 2;
                            break;
                        case "FB_PU_2":
                            useCode += 4;
                            break;
                    }
                }

                return (SafeParameterUse)useCode;
            }
        }

        /// <summary>
        /// Gets the safe parameter type code.
        /// </summary>
        public SafeType SafeType
        {
            get
            {
                var type = SafeType.Unknown;
                var code = 0;
                // Each FB_TYPE_n group sets bit n of a 4-bit type code, e.g. FB_TYPE_0 and
                // FB_TYPE_2 give 5, the safe system input selector.
                foreach (var group in this.Groups)
                {
                    switch (group.Name)
                    {
                        case "FB_TYPE_0":
                            code += 1;
                            break;
                        case "FB_TYPE_1":
                            code += 2;
                            break;
                        case "FB_TYPE_2":
                            code += 4;
                            break;
                        case "FB_TYPE_3":
                            code += 8;
                            break;
                    }
                }

                switch (code)
                {
                    case SafeBoolean:
                    case SafeBooleanSelector:
                    case SafeBooleanGlobalSelector:
                    case SafeBooleanGlobalAutoSelector:
                    case SafeBooleanDisableSelector:
                        type = SafeType.SafeBool;
                        break;
                    default:
                        // Outside the safe boolean codes, a one-bit parameter is always Bool,
                        // ahead of any code check.
                        if (this.Size == 1)
                        {
                            type = SafeType.Bool;
                        }
                        else if (code == SafeInt || code == SafeIntDisableSelector)
                        {
                            type = SafeType.SafeInt;
                        }
                        else if (code == BooleanSelector ||
                                 code == BooleanGlobalSelector ||
                                 code == BooleanGlobalAutoSelector ||
                                 code == BooleanDisableSelector ||
                                 code == BooleanGlobalDisableSelector)
                        {
                            type = SafeType.Bool;
                        }
                        else if (this.Mnemonic)
                        {
                            type = SafeType.Enum;
                        }
                        else if (this.Size == 8 || this.Size == 16 || this.Size == 32)
                        {
                            type = SafeType.Int;
                        }
                        
                        break;
                }

                return type;
            }
        }

        /// <summary>
        /// Gets the safe parameter structure type.
        /// </summary>
        public StructureType StructureType
        {
            get
            {
                var type = StructureType.Normal;

                if (this.Groups != null)
                {
                    var code = 0;
                    foreach (var group in this.Groups)
                    {
                        switch (group.Name)
                        {
                            case "FB_TYPE_0":
                                code += 1;
                                break;
                            case "FB_TYPE_1":
                                code += 2;
                                break;
                            case "FB_TYPE_2":
                                code += 4;
                                break;
                            case "FB_TYPE_3":
                                code += 8;
                                break;
                        }
                    }

                    // Safe and non-safe codes of the same selector kind give the same structure;
                    // SafeIntDisableSelector is also a DisableSelector.
                    if (code == BooleanSelector || code == SafeBooleanSelector)
                    {
                        type = StructureType.Selector;
                    }
                    else if (code == BooleanGlobalSelector || code == SafeBooleanGlobalSelector)
                    {
                        type = StructureType.SystemSelector;
                    }
                    else if (code == BooleanGlobalAutoSelector || code == SafeBooleanGlobalAutoSelector)
                    {
                        type = StructureType.SystemAutoSelector;
                    }
                    else if (code == BooleanDisableSelector || code == SafeBooleanDisableSelector || code == SafeIntDisableSelector)
                    {
                        type = StructureType.DisableSelector;
                    }
                    else if (code == BooleanGlobalDisableSelector)
                    {
                        type = StructureType.SystemDisableSelector;
                    }
                }

                return type;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the parameter has a valid value.
        /// </summary>
        public virtual bool IsValueValid 
        {
            get
            {
                return true;
            }
        }
        
        /// <summary>
        /// Gets the state parameters depend on for validation (mainly used for axis connections etc).
        /// </summary>
        public virtual IEnumerable<ISafetyParameter> SafetyConnections 
        { 
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the online value of the parameter, as read from the drive
        /// </summary>
        public virtual PValue OnlineValue
        {
            get
            {
                return this._onlineValue;
            }

            set
            {
                // StrictEquals is used so that a change seen only by strict comparison still
                // notifies the UI.
                if (this._onlineValue.StrictEquals(value))
                {
                    return;
                }

                this._onlineValue = value;

                this.RaiseOnlineValueChanged();
            }
        }

        /// <summary>
        /// Raises the <see cref="OnlineValue" /> property changed events.
        /// Used to notify the UI of any change to the associated <see cref="LiveValue"/> for this safety parameter.
        /// </summary>
        public void RaiseOnlineValueChanged()
        {
            this.RaisePropertyChanged("OnlineValue");
            this.RaisePropertyChanged("LiveValue");
        }

        /// <summary>
        /// Gets the live value of the parameter as a human readable string
        /// </summary>
        public virtual string LiveValue
        {
            get
            {
                return ValueToString(this, this._onlineValue);
            }
        }
        #region IDocumentationLine Members

        /// <summary>
        /// Gets the sort key.
        /// </summary>
        /// <value>
        /// The sort key.
        /// </value>
        public string DocumentationSortKey
        {
            get
            {
                return this.Identifier;
            }
        }

        /// <summary>
        /// Gets the fields.
        /// </summary>
        public Tuple<string, string, string> DocumentationFields
        {
            get
            {
                return
                    new Tuple<string, string, string>(
                        this.FullContextCaption, 
                        SafeTypeToString(this.SafeType), 
                        this.DocumentationValueDescription);
            }
        }

        /// <summary>
        /// Gets a description of the parameter value.
        /// </summary>
        public virtual string DocumentationValueDescription
        {
            get
            {
                return ValueToString(this);
            }
        }

        /// <summary>
        /// Converts the safe type to a string.
        /// </summary>
        /// <param name="safeType">Type of the safe.</param>
        /// <returns>The string.</returns>
        internal static string SafeTypeToString(SafeType safeType)
        {
            var stringValue = SR.SafeType_Unknown;
            switch (safeType)
            {
                case SafeType.Bool:
                    stringValue = SR.SafeType_Bool;
                    break;
                case SafeType.Int:
                    stringValue = SR.SafeType_Int;
                    break;
                case SafeType.Enum:
                    stringValue = SR.SafeType_Enum;
                    break;
                case SafeType.SafeBool:
                    stringValue = SR.SafeType_SafeBool;
                    break;
                case SafeType.SafeInt:
                    stringValue = SR.SafeType_SafeInt;
                    break;
            }

            return stringValue;
        }

        /// <summary>
        /// Converts the parameter value to a string.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The string.</returns>
        internal static string ValueToString(ISafetyParameter parameter)
        {
            return ValueToString(parameter, parameter.Value);
        }

        /// <summary>
        /// Converts the value to a string.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value.</param>
        /// <returns>The string.</returns>
        internal static string ValueToString(ISafetyParameter parameter, PValue value)
        {
            Func<ISafetyParameter, PValue, string> convert;
            // Names in this map take priority over structure and type formatting.
            var map = new Dictionary<string, Func<ISafetyParameter, PValue, string>>
            {
                { "CipTargetId", ParameterValueToIpAddressConverter },
                { "CipTargetSnn", ParameterValueToHexConverter },
                { "CipOriginatorSnn", ParameterValueToHexConverter }
            };

            if (map.TryGetValue(parameter.Name, out convert))
            {
                return convert(parameter, value);
            }

            var output = string.Empty;
            switch (parameter.StructureType)
            {
                case StructureType.Normal:
                    if (parameter.SafeType == SafeType.Bool || parameter.SafeType == SafeType.SafeBool)
                    {
                        output = value.AsBool ? SR.ParameterValue_True : SR.ParameterValue_False;
                    }
                    else if (parameter.Mnemonic)
                    {
                        // The current value reuses the stored caption; any other value, such as an
                        // online value, is looked up in the list and gives an empty string when
                        // there is no match.
                        if (value == parameter.Value)
                        {
                            output = parameter.MnemonicCaption;
                        }
                        else
                        {
                            output = parameter.MnemonicCaptionList.FirstOrDefault(v => v.Value == value.AsInt)?.Name ?? string.Empty;
                        }
                    }
                    else if (parameter.UnitId == 69) // Filter time.
                    {
                        var timeConverter = new HardwareFilterTimeValueConverter();
                        var displayValue = timeConverter.Convert(value, typeof(int), null, CultureInfo.CurrentUICulture);
                        output = string.Format("{0} {1}", displayValue, SR.UnitSymbol_Milliseconds);
                    }
                    else if (parameter is IUserUnitObject && (parameter as IUserUnitObject).UserUnit != null)
                    {
                        var unit = (parameter as IUserUnitObject).UserUnit;
                        // The raw value is scaled into the user unit and rounded to its display
                        // precision, e.g. 1500 with ratio 0.001 and precision 1 shows "1.5 <unit>
                        // (1500 <base unit>)".
                        var factor = value.AsDecimal * unit.Ratio;
                        var defaultUnitPrecision = ParameterPrecisionToNumberFormatConverter.PrecisionToDisplay(parameter.Precision, unit);
                        factor = decimal.Round(factor, defaultUnitPrecision);
                        output = string.Format("{0} {1} ({2} {3})", factor, unit.Symbol, value, parameter.UnitSymbol);
                    }
                    else
                    {
                        output = string.Format("{0} {1}", value, parameter.UnitSymbol);
                    }

                    break;
                case StructureType.Selector:
                    // In selectors 0.000 means unassigned; any other address is shown to three
                    // decimals.
                    if (value == (PValue)0.000m)
                    {
                        output = SR.InputSelector_Unassigned_Caption;
                    }
                    else
                    {
                        output = string.Format("{0:N3}", value.AsDouble);
                    }

                    break;
                case StructureType.SystemSelector:
                    if (value == (PValue)0.000m)
                    {
                        output = SR.InputSelector_Unassigned_Caption;
                    }
                    else if (value == (PValue)0.002m)
                    {
                        output = SR.InputSelector_System_Caption;
                    }
                    else
                    {
                        output = string.Format("{0:N3}", value.AsDouble);
                    }

                    break;
                case StructureType.SystemDisableSelector:
                    if (value == (PValue)0.000m)
                    {
                        output = SR.InputSelector_Unassigned_Caption;
                    }
                    else if (value == (PValue)0.001m)
                    {
                        output = SR.InputSelector_Disabled_Caption;
                    }
                    else if (value == (PValue)0.002m)
                    {
                        output = SR.InputSelector_System_Caption;
                    }
                    else
                    {
                        output = string.Format("{0:N3}", value.AsDouble);
                    }

                    break;
                case StructureType.DisableSelector:
                    if (value == (PValue)0.000m)
                    {
                        output = SR.InputSelector_Unassigned_Caption;
                    }
                    else if (value == (PValue)0.001m)
                    {
                        output = SR.InputSelector_Disabled_Caption;
                    }
                    else
                    {
                        output = string.Format("{0:N3}", value.AsDouble);
                    }

                    break;
                case StructureType.SystemAutoSelector:
                    if (value == (PValue)0.000m)
                    {
                        output = SR.InputSelector_Unassigned_Caption;
                    }
                    else if (value == (PValue)0.001m)
                    {
                        output = SR.InputSelector_Auto_Caption;
                    }
                    else if (value == (PValue)0.002m)
                    {
                        output = SR.InputSelector_System_Caption;
                    }
                    else
                    {
                        output = string.Format("{0:N3}", value.AsDouble);
                    }

                    break;
                default:
                    output = string.Format("{0:N3}", value.AsDouble);
                    break;
            }

            return output;
        }

        private static string ParameterValueToIpAddressConverter(ISafetyParameter parameter, PValue value)
        {
            // Returns null if the converter returns null.
            return new ParameterValueToIPAddressConverter().Convert(value, null, null, null)?.ToString();
        }

        private static string ParameterValueToHexConverter(ISafetyParameter parameter, PValue value)
        {
            // Prints the low 48 bits as three 16-bit groups, high to low; bits above 47 are
            // dropped, e.g. 0x0000_1234_ABCD_0001 gives 1234_ABCD_0001.
            return string.Format("{0:X4}_{1:X4}_{2:X4}", (value.AsULong >> 32) & 0xFFFF, (value.AsULong >> 16) & 0xFFFF, value.AsULong & 0xFFFF);
        }
        #endregion  
    }

}
