/*
 * Backs the System page of the safety setup. It binds drive parameters for the reset input
 * selection, reset on startup, auto reset, hardware input auto reset and peripheral fault reset
 * input, plus the alarm present, primary position and primary speed outputs, and keeps boolean
 * mirrors of the reset options in step with them. Initialise must run first: it fetches every
 * parameter from the main view model's factory, subscribes to their change events, and registers
 * the outputs and reset inputs with the input/output manager. Each change handler updates the
 * mirrors and re-runs Validate, which rebuilds the warning and information lists. Dispose detaches
 * the handlers that Initialise attached.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup
{
    #region Using Directives

    using System;
    using System.Linq;
    using FenveZa.Parameters;
    using FenveZa.Parameters.Values;
    using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
    using FenveZa.Virgo.Views.Options.SafetyViews.InputsOutputs;
    using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
    using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
    using FenveZa.Virgo.Views.Options.SafetyViews.State;
    using NLog;

    #endregion

    /// <summary>
    /// ViewModel for the System part of Safety Setup
    /// </summary>
    public class SystemViewModel : SetupViewModelBase
    {
        #region Fields

        /// <summary>
        /// Backing fields for the three reset mirrors. They are written only through the property
        /// setters, so the change guards and events in those setters always apply.
        /// </summary>
        private bool _isSystemReset;
        private bool _isSystemAutoReset;
        private bool _isSystemResetOnStartup;
        private bool _aboveEqualDbVerion1_5;
        /// <summary>
        /// Cached from the main view model in Initialise. Until then, AddOutput and RemoveOutput do
        /// nothing.
        /// </summary>
        private InputOutputManager _inputOutputManager;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the SystemViewModel class
        /// </summary>
        public SystemViewModel()
            : base()
        {
        }

        #endregion Constructor

        #region Events

        /// <summary>
        /// Event raised when the system reset state changes
        /// </summary>
        public event EventHandler SystemResetChanged;

        /// <summary>
        /// Event raised when the system auto reset state changes
        /// </summary>
        public event EventHandler SystemAutoResetChanged;

        /// <summary>
        /// Event raised when the system reset on startup state changes
        /// </summary>
        public event EventHandler SystemResetOnStartupChanged;

        /// <summary>
        /// Event raised when the system reset selected input changes
        /// </summary>
        public event EventHandler SystemResetSelectionChanged;

        #endregion Events

        #region Public properties
        /// <summary>
        /// True when the reset input selector holds anything other than 0.001. It is set from
        /// Initialise and from the selector's change handler.
        /// </summary>
        internal bool IsSystemReset
        {
            get
            {
                return this._isSystemReset;
            }

            set
            {
                // The inequality guard makes a repeat assignment of the same value a no-op, so
                // SystemResetChanged fires only on a real change.
                if (_isSystemReset != value)
                {
                    _isSystemReset = value;

                    RaiseSystemResetChangedEvent();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the drive should perform automatic resets
        /// </summary>
        public bool IsSystemAutoReset
        {
            get
            {
                return _isSystemAutoReset;
            }

            private set
            {
                // The setter also writes 1 or 0 back into SystemAutoResetParameter, so that
                // parameter must already be assigned before the property is first set. Initialise
                // keeps that order.
                if (_isSystemAutoReset != value)
                {
                    _isSystemAutoReset = value;
                    SystemAutoResetParameter.Value = (PValue)(value == true ? 1 : 0);

                    RaisePropertyChanged(() => IsSystemAutoReset);
                    // IsDisplayWarning is computed from this flag, so bindings to it are told to
                    // re-read as well.
                    RaisePropertyChanged(() => IsDisplayWarning);

                    RaiseSystemAutoResetChangedEvent();
                }
            }
        }

        /// <summary>
        /// Returns a value to indicate whether the SystemAlarmPresent field has been mapped
        /// </summary>
        public bool IsAlarmPresentMapped()
        {
            // True whenever the alarm present output's documentation description is anything other
            // than the empty string.
            return !SystemAlarmPresentParameter.DocumentationValueDescription.Equals(string.Empty);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the drive should perform automatic resets when running the initial safety configuration
        /// </summary>
        public bool IsSystemResetOnStartup
        {
            get
            {
                return _isSystemResetOnStartup;
            }

            private set
            {
                if (_isSystemResetOnStartup != value)
                {
                    _isSystemResetOnStartup = value;
                    // The setter mirrors the flag back into the parameter as 1 or 0. The guard
                    // above ensures nothing is written or raised when the value is unchanged.
                    SystemResetOnStartupParameter.Value = (PValue)(value == true ? 1 : 0);

                    RaisePropertyChanged(() => IsSystemResetOnStartup);
                    RaisePropertyChanged(() => IsDisplayWarning);

                    RaiseSystemResetOnStartupChangedEvent();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether warning should be displayed
        /// </summary>
        public bool IsDisplayWarning
        {
            get
            {
                // Recomputed on each read rather than stored. For example, with auto reset and
                // reset on startup both off but the hardware input auto reset parameter true, the
                // result is true. The two setters and the hardware handler raise its change
                // notification.
                return (IsSystemAutoReset || IsSystemResetOnStartup || HardwareInputAutoResetParameter.Value.AsBool);
            }
        }

        /// <summary>
        /// Gets or sets a safety parameter of the StoS Reset Input
        /// </summary>
        public InputSelectorParameter SystemResetSelectorParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets a safety parameter of System Peripheral Fault Reset Input
        /// </summary>
        public InputSelectorParameter SystemPeripheralFaultResetSelectorParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a parameter of the system reset on start up option
        /// </summary>
        public ISafetyParameter SystemResetOnStartupParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a parameter of the system auto reset option
        /// </summary>
        public ISafetyParameter SystemAutoResetParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a parameter of the hardware input auto reset option
        /// </summary>
        public ISafetyParameter HardwareInputAutoResetParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a parameter of the primary position
        /// </summary>
        public OutputSelectorParameter SystemPrimaryPositionParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a parameter of the primary speed
        /// </summary>
        public OutputSelectorParameter SystemPrimarySpeedParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a parameter of the alarm present
        /// </summary>
        public OutputSelectorParameter SystemAlarmPresentParameter
        {
            get;
            private set;
        }

        #endregion Public properties

        #region Public methods

        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // The base class is initialised first, because later steps use _mainViewModel and the
            // InputOutputManager property from it.
            base.Initialise(mainViewModel);
            _inputOutputManager = mainViewModel.InputOutputManager;

            // Grab parameter for the system reset input selection
            this.SystemResetSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter("GlobalResetInSource", this, true);
            // Removing the handler before adding it keeps at most one subscription per handler,
            // even if Initialise runs again on the same parameter object. The same pattern is
            // repeated for each subscription below.
            this.SystemResetSelectorParameter.ParameterValueChanged -= OnSystemResetSelectorParameterValueChanged;
            this.SystemResetSelectorParameter.ParameterValueChanged += OnSystemResetSelectorParameterValueChanged;

            // Sets the mirror from the current value. For example, 0.001 gives false and any other
            // value gives true. Because the handler is already attached, later changes keep the
            // mirror up to date.
            this.IsSystemReset = this.SystemResetSelectorParameter.Value != (PValue)0.001M;

            // Grab parameter for the system reset on startup value
            this.SystemResetOnStartupParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("GlobalStartReset", this, true);
            this.SystemResetOnStartupParameter.HasBooleanMnemonics = true;
            this.SystemResetOnStartupParameter.ParameterValueChanged -= OnSystemResetOnStartupParameterValueChanged;
            this.SystemResetOnStartupParameter.ParameterValueChanged += OnSystemResetOnStartupParameterValueChanged;

            // At initialisation, any nonzero value counts as on. The change handler later treats
            // only exactly 1.0 as on.
            this.IsSystemResetOnStartup = this.SystemResetOnStartupParameter.Value != (PValue)0.0M;

            // Grab parameter for the system auto reset value
            this.SystemAutoResetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("GlobalAutoReset", this, true);
            this.SystemAutoResetParameter.HasBooleanMnemonics = true;
            this.SystemAutoResetParameter.ParameterValueChanged -= OnSystemAutoResetParameterValueChanged;
            this.SystemAutoResetParameter.ParameterValueChanged += OnSystemAutoResetParameterValueChanged;

            this.IsSystemAutoReset = this.SystemAutoResetParameter.Value != (PValue)0.0M;

            // Grab parameter for the hardware input auto reset value
            this.HardwareInputAutoResetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("ShisAutoReset", this, true);
            this.HardwareInputAutoResetParameter.HasBooleanMnemonics = true;
            this.HardwareInputAutoResetParameter.ParameterValueChanged -= HardwareInputAutoResetParameter_ParameterValueChanged;
            this.HardwareInputAutoResetParameter.ParameterValueChanged += HardwareInputAutoResetParameter_ParameterValueChanged;

            // Grab parameter for the system alarm present
            this.SystemAlarmPresentParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter("AlarmPresent", this, true);
            // AddOutput checks for null itself, which is why this call comes before the null check
            // that guards the event subscription below.
            AddOutput(this.SystemAlarmPresentParameter);

            if (SystemAlarmPresentParameter != null)
            {
                SystemAlarmPresentParameter.SelectedListChanged -= OnSystemAlarmPresentParameter_SelectedListChanged;
                SystemAlarmPresentParameter.SelectedListChanged += OnSystemAlarmPresentParameter_SelectedListChanged;
            }

            // Grab parameter for the peripheral fault reset input
            this.SystemPeripheralFaultResetSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter("PeripheralFaultResetSource", this, true);

            if (SystemPeripheralFaultResetSelectorParameter != null)
            {
                SystemPeripheralFaultResetSelectorParameter.ParameterValueChanged -= SystemPeripheralFaultResetSelectorParameter_ParameterValueChanged;
                SystemPeripheralFaultResetSelectorParameter.ParameterValueChanged += SystemPeripheralFaultResetSelectorParameter_ParameterValueChanged;
            }

            // An encoder type change and a change to either primary output's selection all use the
            // same handler, which only re-runs validation.
            mainViewModel.EncoderSetup.EncoderTypeChanged -= OnEncoderTypePositionOrSpeedChanged;
            mainViewModel.EncoderSetup.EncoderTypeChanged += OnEncoderTypePositionOrSpeedChanged;

            // Grab parameter for the primary position
            this.SystemPrimaryPositionParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter("MsfPosition", mainViewModel.EncoderSetup, true);
            AddOutput(this.SystemPrimaryPositionParameter);
            SystemPrimaryPositionParameter.SelectedListChanged -= OnEncoderTypePositionOrSpeedChanged;
            SystemPrimaryPositionParameter.SelectedListChanged += OnEncoderTypePositionOrSpeedChanged;

            // Grab parameter for the primary speed
            this.SystemPrimarySpeedParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter("MsfSpeed", mainViewModel.EncoderSetup, true);
            AddOutput(this.SystemPrimarySpeedParameter);
            SystemPrimarySpeedParameter.SelectedListChanged -= OnEncoderTypePositionOrSpeedChanged;
            SystemPrimarySpeedParameter.SelectedListChanged += OnEncoderTypePositionOrSpeedChanged;

            // Boundary input changes re-run validation. The two reset selectors are then
            // registered with the manager as the system reset input and the peripheral fault reset
            // input.
            InputOutputManager.BoundaryInputsChanged -= OnInputOutputManager_BoundaryInputsChanged;
            InputOutputManager.BoundaryInputsChanged += OnInputOutputManager_BoundaryInputsChanged;
            InputOutputManager.AddSystemResetInput(this.SystemResetSelectorParameter);
            InputOutputManager.AddPeripheralFaultResetInput(this.SystemPeripheralFaultResetSelectorParameter);

        }

        /// <summary>
        /// Add an output to the system inputs/outputs
        /// </summary>
        /// <param name="parameter">Output to add</param>
        internal void AddOutput(OutputSelectorParameter parameter)
        {
            // Silently skips the call when Initialise has not yet cached the manager or when the
            // parameter is null, for example when the factory returned no alarm present output.
            if(_inputOutputManager != null && parameter != null)
            {
                
                Logger.Debug("Adding output {0} to System", parameter.Identifier);
                _inputOutputManager.AddInnerOutput(parameter);
            }
        }

        /// <summary>
        /// Remove an output from the system inputs/outputs
        /// </summary>
        /// <param name="parameter">Output to remove</param>
        internal void RemoveOutput(OutputSelectorParameter parameter)
        {
            // Mirrors AddOutput: both guards must pass before the manager is asked to remove the
            // output.
            if (_inputOutputManager != null && parameter != null)
            {
                Logger.Debug("Removing output {0} from System", parameter.Identifier);
                _inputOutputManager.RemoveInnerOutput(parameter);
            }
        }

        internal override ValidationCode Validate()
        {
            // Both lists are cleared at the start, so each run reports only the current state and
            // does not accumulate messages from earlier calls.
            this.WarningMessages.Clear();
            this.InformationMessages.Clear();

            var device = this._mainViewModel.ViewDevice;

            if (!SystemResetSelectorParameter.IsValueValid)
            {
                WarningMessages.Add(String.Format(Strings.SR.ValidateNotConnected, SystemResetSelectorParameter.Caption));
            }

            // The peripheral fault reset checks are exclusive and run in order. An invalid value
            // gives a warning. Otherwise a value of 0.001 gives only information, and a value of
            // 0.002 gives a warning, but only while IsSystemReset is false.
            if (SystemPeripheralFaultResetSelectorParameter != null)
            {
                if (!SystemPeripheralFaultResetSelectorParameter.IsValueValid)
                {
                    WarningMessages.Add(String.Format(Strings.SR.ValidateNotConnected, SystemPeripheralFaultResetSelectorParameter.Caption));
                }
                else if (SystemPeripheralFaultResetSelectorParameter.Value == (PValue)0.001M)
                {
                    InformationMessages.Add(Strings.SR.InfoMessage_PeripheralFaultResetDisabled);
                }
                else if (SystemPeripheralFaultResetSelectorParameter.Value == (PValue)0.002M && !IsSystemReset)
                {
                    WarningMessages.Add(Strings.SR.WarningMessage_PeripheralFaultResetSystemDisabled);
                }
            }

            // With the reset input deselected, each reset option that is also off adds its own
            // warning. For example, if both are off, two warnings are added and the method returns
            // SystemSetupFailed.
            if (!IsSystemReset)
            {
                if (!IsSystemResetOnStartup)
                {
                    WarningMessages.Add(Strings.SR.ResetWarning_GlobalStartResetOff);
                }

                if (!IsSystemAutoReset)
                {
                    WarningMessages.Add(Strings.SR.ResetWarning_GlobalAutoResetOff);
                }
            }

            // Enabling either automatic reset option adds information only. Information messages
            // never affect the returned code.
            if (IsSystemResetOnStartup || IsSystemAutoReset)
            {
                InformationMessages.Add(Strings.SR.InfoMessage_AnalysisRequired);
            }

            if (SystemAlarmPresentParameter != null)
            {
                // A passing check clears any warning left on the parameter. A failing check copies
                // the parameter's own warning text into this page's list.
                if (SystemAlarmPresentParameter.ValidateSafeWithNonSafe())
                {
                    SystemAlarmPresentParameter.WarningMessage = null;
                }
                else
                {
                    WarningMessages.Add(SystemAlarmPresentParameter.WarningMessage);
                }
            }

            // Display a warning if using the Network to reset the system, unless the Global Auto Reset is enabled
            if ((SystemResetSelectorParameter.Value.AsInt == 84) && (IsSystemAutoReset == false))
            {
                var warningMessage = Strings.SR.WarningMessage_NetworkReset;

                // When an FSoE profile is configured in the network setup, that variant of the
                // warning replaces the default one.
                if (_mainViewModel.NetworkSetup.IsFSoEProfileConfigured())
                {
                    warningMessage = Strings.SR.WarningMessage_NetworkResetFSoEProfile;
                }

                WarningMessages.Add(warningMessage);
            }

            // This warning needs three things at once: reset on startup off, auto reset on, and a
            // device version value below 1070000. The version label inserted into the text is
            // fixed.
            if (SystemResetOnStartupParameter.Value.AsBool == false)
            {
                // Display a warning that auto reset for alarms is not active on older option versions
                if ((SystemAutoResetParameter.Value.AsBool == true) && (device.Version.Value < 1070000))
                {
                    WarningMessages.Add(string.Format(Strings.SR.WarningMessage_AutoResetPreV0103, "V01.03"));
                }
            }
            // The encoder checks are skipped entirely when the encoder setup or its first channel
            // is null. Only channel 1's source is looked at.
            if (this._mainViewModel.EncoderSetup != null)
            {
                if (this._mainViewModel.EncoderSetup.EncoderChannel1 != null)
                {
                    // If Position/Speed is required but no encoder is configured
                    bool noEncoders = this._mainViewModel.EncoderSetup.EncoderChannel1.EncoderSource == EncoderSource.None;

                    if (SystemPrimaryPositionParameter.SelectedInputParameters.Count > 0 && noEncoders)
                    {
                        this.WarningMessages.Add(Strings.SR.WarningMessage_NoEncoderPositionAvailable);
                    }

                    if (SystemPrimarySpeedParameter.SelectedInputParameters.Count > 0 && noEncoders)
                    {
                        this.WarningMessages.Add(Strings.SR.WarningMessage_NoEncoderSpeedAvailable);
                    }
                }
            }

            // The result depends only on warnings. For example, if there is one information
            // message and no warnings, the method returns Success.
            if (WarningMessages.Any())
            {
                return ValidationCode.SystemSetupFailed;
            }

            return ValidationCode.Success;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            // Each handler attached in Initialise is detached here before the base class is
            // disposed. The null guards cover parameters the factory never supplied.
            if (SystemResetSelectorParameter != null)
            {
                this.SystemResetSelectorParameter.ParameterValueChanged -= OnSystemResetSelectorParameterValueChanged;
            }

            if (SystemPeripheralFaultResetSelectorParameter != null)
            {
                this.SystemPeripheralFaultResetSelectorParameter.ParameterValueChanged -= SystemPeripheralFaultResetSelectorParameter_ParameterValueChanged;
            }

            if (this.SystemResetOnStartupParameter != null)
            {
                this.SystemResetOnStartupParameter.ParameterValueChanged -= OnSystemResetOnStartupParameterValueChanged;
            }

            if (this.SystemAutoResetParameter != null)
            {
                this.SystemAutoResetParameter.ParameterValueChanged -= OnSystemAutoResetParameterValueChanged;
            }

            if (this.HardwareInputAutoResetParameter != null)
            {
                this.HardwareInputAutoResetParameter.ParameterValueChanged -= HardwareInputAutoResetParameter_ParameterValueChanged;
            }

            if (SystemAlarmPresentParameter != null)
            {
                SystemAlarmPresentParameter.SelectedListChanged -= OnSystemAlarmPresentParameter_SelectedListChanged;
            }

            if (SystemPrimaryPositionParameter != null)
            {
                SystemPrimaryPositionParameter.SelectedListChanged -= OnEncoderTypePositionOrSpeedChanged;
            }

            if (SystemPrimarySpeedParameter != null)
            {
                SystemPrimarySpeedParameter.SelectedListChanged -= OnEncoderTypePositionOrSpeedChanged;
            }

            InputOutputManager.BoundaryInputsChanged -= OnInputOutputManager_BoundaryInputsChanged;

            _mainViewModel.EncoderSetup.EncoderTypeChanged -= OnEncoderTypePositionOrSpeedChanged;

            base.Dispose();
        }

        /// <summary>
        /// Looks up the help group "RESET_ALL_SETUP" first and falls back to "SYSTEM_ALL_SETUP". If
        /// neither exists, passing null to SetHelpPanelSelection is the remaining case.
        /// </summary>
        internal override void RefreshHelp()
        {
            // Software peripheral
            var group = GetGroup(this._mainViewModel.ViewDevice, "RESET_ALL_SETUP");
            if (group != null)
            {
                this.SetHelpPanelSelection(group);
            }
            else // Hardware peripheral
            {
                group = GetGroup(this._mainViewModel.ViewDevice, "SYSTEM_ALL_SETUP");
                if (group != null)
                {
                    this.SetHelpPanelSelection(group);
                }
                else
                {
                    SetHelpPanelSelection(null);
                }
            }
        }

        #endregion Public methods

        #region Private methods

        private void RaiseSystemResetChangedEvent()
        {
            // Copying the delegate to a local before the null check means the check and the call
            // use the same delegate, even if a subscriber detaches in between. The info log is
            // written whether or not anyone is subscribed.
            EventHandler handler = SystemResetChanged;

            if (handler != null)
            {
                handler(this, new EventArgs());
            }

            Logger.Info("System reset has changed");
        }

        private void RaiseSystemResetOnStartupChangedEvent()
        {
            EventHandler handler = SystemResetOnStartupChanged;

            if (handler != null)
            {
                handler(this, new EventArgs());
            }

            Logger.Info("System reset on start-up has changed");
        }

        private void RaiseSystemAutoResetChangedEvent()
        {
            EventHandler handler = SystemAutoResetChanged;

            if (handler != null)
            {
                handler(this, new EventArgs());
            }

            Logger.Info("System auto reset has changed");
        }

        private void OnSystemResetSelectorParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // IsSystemReset is updated first, so handlers of SystemResetSelectionChanged, raised
            // next, already see the new flag. Unlike SystemResetChanged,
            // SystemResetSelectionChanged fires on every value change.
            IsSystemReset = e.NewValue != (PValue)0.001M;

            EventHandler handler = this.SystemResetSelectionChanged;

            if (handler != null)
            {
                handler(this, new EventArgs());
            }

            Validate();
        }

        private void SystemPeripheralFaultResetSelectorParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            Validate();
        }

        private void OnSystemResetOnStartupParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Only a new value of exactly 1.0 turns the option on. For example, 2.0 sets it to
            // false here, whereas Initialise would have read it as true.
            this.IsSystemResetOnStartup = e.NewValue == (PValue)1.0M;

            Validate();
        }

        private void OnSystemAutoResetParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Same rule as for reset on startup: only exactly 1.0 counts as on, and the setter
            // writes 1 or 0 back into the parameter.
            this.IsSystemAutoReset = e.NewValue == (PValue)1.0M;

            Validate();
        }

        private void OnInputOutputManager_BoundaryInputsChanged(object sender, EventArgs e)
        {
            Validate();
        }

        private void HardwareInputAutoResetParameter_ParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // No mirror exists for this parameter, so only the derived warning flag is refreshed
            // before revalidating.
            RaisePropertyChanged(() => IsDisplayWarning);
            Validate();
        }

        private void OnSystemAlarmPresentParameter_SelectedListChanged(object sender, EventArgs e)
        {
            // After revalidating this page, a change to the alarm present selection also triggers
            // validation of the inputs and outputs setup sections.
            Validate();

            _mainViewModel.InputsSetup.Validate();
            _mainViewModel.OutputsSetup.Validate();
        }

        private void OnEncoderTypePositionOrSpeedChanged(object sender, EventArgs e)
        {
            Validate();
        }
        #endregion Private methods

        #region Logging
        /// <summary>
        /// One logger shared by all instances. It is used for the debug messages on output add and
        /// remove, and the info messages when events are raised.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        #endregion Logging
    }
}
