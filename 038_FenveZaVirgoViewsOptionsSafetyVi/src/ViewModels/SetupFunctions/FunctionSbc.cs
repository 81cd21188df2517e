namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    #region Using Directives

    using System;

    using FenveZa.Parameters.Values;
    using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
    using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

    using NLog;

    #endregion

    /// <summary>
    /// Specifies the <see cref="FunctionSbc"/> <see langword="class"/>.
    /// </summary>
    /// <seealso cref="FunctionBase" />
    public class FunctionSbc : FunctionBase
    {
        #region Constants
        #region Drive support names
        /// <summary>
        /// Specifies the Release brake from STO source support name.
        /// </summary>
        private const string SBrakeReleaseCommand = "SbcRlsBrkCommandInSource";

        /// <summary>
        /// Specifies the Brake release confirmation source support name.
        /// </summary>
        private const string SBrakeConfirm = "SbcBrakeOnInSource";

        /// <summary>
        /// Specifies the Confirmation source support name.
        /// </summary>
        private const string SBrakeUnlock = "SbcUnlockBrakeInSource";

        /// <summary>
        /// Specifies the contactor confirmation source support name.
        /// </summary>
        private const string SContactorConfirm = "SbcContactorInSource";

        /// <summary>
        /// Specifies the reset source support name.
        /// </summary>
        private const string SReset = "SbcResetInSource";

        /// <summary>
        /// Specifies the brake demand status support name.
        /// </summary>
        private const string SBrakeDemand = "SbcBrakeDemandOut";

        /// <summary>
        /// Specifies the stopped condition reached support name.
        /// </summary>
        private const string SBrakeStopped = "SbcStoppedBrakeOn";

        /// <summary>
        /// Specifies the brake healthy support name.
        /// </summary>
        private const string SBrakeHealthy = "SbcBrakeHealthy";

        /// <summary>
        /// Specifies the brake locked support name.
        /// </summary>
        private const string SBrakeLocked = "SbcBrakeLocked";

        /// <summary>
        /// Specifies the brake cooling down status support name.
        /// </summary>
        private const string SBrakeCoolingDown = "SbcBrakeCoolingDown";

        /// <summary>
        /// Specifies the stopping time exceeded support name.
        /// </summary>
        private const string SBrakeStoppingTime = "SbcBrakeStoppingTime";

        /// <summary>
        /// Specifies the brake control mode support name.
        /// </summary>
        private const string SBrakeMode = "SbcBrakeMode";

        /// <summary>
        /// Specifies the brake cooling time support name.
        /// </summary>
        private const string SBrakeCoolingTime = "SbcBrakeCoolingTime";

        /// <summary>
        /// Specifies the brake response time support name.
        /// </summary>
        private const string SBrakeResponseTime = "SbcBrakeResponseTime";

        /// <summary>
        /// Specifies the brake fail time support name.
        /// </summary>
        private const string SBrakeFailTime = "SbcBrakeFailTime";

        /// <summary>
        /// Specifies the zero speed threshold support name.
        /// </summary>
        private const string SZeroSpeedThreshold = "SbcZeroSpeedThreshold";

        /// <summary>
        /// Specifies the contactor response time support name.
        /// </summary>
        private const string SContactorResponseTime = "SbcContactorRespTime";

        /// <summary>
        /// Specifies the generate MSF alarms support parameter.
        /// </summary>
        private const string SGenerateMsfAlarms = "SbcGenerateMsfAlarms";

        /// <summary>
        /// Specifies the speed control function specific support
        /// parameter.
        /// </summary>
        private const string SSpeedControlTolerance = "SbcSpeedControlTolerance";

        /// <summary>
        /// Specifies the activate support name.
        /// </summary>
        private const string SActivate = "SbcActivate";

        /// <summary>
        /// Specifies the ready status support name.
        /// </summary>
        private const string SReady = "SbcReadyOut";

        /// <summary>
        /// Specifies the diagnostics support name.
        /// </summary>
        private const string SDiagnostics = "SbcDiagnosticOut";

        /// <summary>
        /// Specifies the error status support name.
        /// </summary>
        private const string SError = "SbcErrorOut";
        #endregion
        #endregion
        #region Fields

        /// <summary>
        /// The logger for this class.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        #endregion
        #region Properties

        #region Input selector parameters
        /// <summary>
        /// Gets the brake release parameter.
        /// </summary>
        /// <value>The parameter containing the selected signal source for brake release.</value>
        public InputSelectorParameter BrakeReleaseParameter { get; private set; }

        /// <summary>
        /// Gets the brake confirm parameter.
        /// </summary>
        /// <value>The parameter containing the selected signal source for brake confirmation.</value>
        public InputSelectorParameter BrakeConfirmParameter { get; private set; }

        /// <summary>
        /// Gets the brake unlock parameter.
        /// </summary>
        /// <value>The parameter containing the selected signal source for brake release confirmation.</value>
        public InputSelectorParameter BrakeUnlockParameter { get; private set; }

        /// <summary>
        /// Gets the contactor confirm parameter.
        /// </summary>
        /// <value>The parameter containing the selected signal source for contactor confirmation.</value>
        public InputSelectorParameter ContactorConfirmParameter { get; private set; }

        /// <summary>
        /// Gets the reset source parameter.
        /// </summary>
        /// <value>The parameter containing the selected signal source for reset.</value>
        public InputSelectorParameter ResetSourceParameter { get; private set; }
        #endregion
        #region Output selector parameters
        /// <summary>
        /// Gets the brake demand parameter.
        /// </summary>
        /// <value>The parameter containing the status for brake demand.</value>
        public OutputSelectorParameter BrakeDemandParameter { get; private set; }

        /// <summary>
        /// Gets the brake stopped parameter.
        /// </summary>
        /// <value>The parameter containing the status for stopped condition reached.</value>
        public OutputSelectorParameter BrakeStoppedParameter { get; private set; }

        /// <summary>
        /// Gets the brake healthy parameter.
        /// </summary>
        /// <value>The parameter containing the status for healthy brake.</value>
        public OutputSelectorParameter BrakeHealthyParameter { get; private set; }

        /// <summary>
        /// Gets the brake locked parameter.
        /// </summary>
        /// <value>The parameter containing the status for brake locked.</value>
        public OutputSelectorParameter BrakeLockedParameter { get; private set; }

        /// <summary>
        /// Gets the brake cooling parameter.
        /// </summary>
        /// <value>The parameter containing the status for brake cooling.</value>
        public OutputSelectorParameter BrakeCoolingDownParameter { get; private set; }

        /// <summary>
        /// Gets the brake stopping time parameter.
        /// </summary>
        /// <value>The parameter containing the status for stopping time exceeded.</value>
        public OutputSelectorParameter BrakeStoppingTimeParameter { get; private set; }
        #endregion
        #region Miscellaneous attribute parameters
        /// <summary>
        /// Gets the brake mode parameter.
        /// </summary>
        /// <value>The parameter containing the selected brake control mode.</value>
        public ISafetyParameter BrakeModeParameter { get; private set; }

        /// <summary>
        /// Gets the brake cooling time parameter.
        /// </summary>
        /// <value>The parameter containing the cooling time for the brake.</value>
        public ISafetyParameter BrakeCoolingTimeParameter { get; private set; }

        /// <summary>
        /// Gets the brake response time parameter.
        /// </summary>
        /// <value>The parameter containing the brake response time to a stop request.</value>
        public ISafetyParameter BrakeResponseTimeParameter { get; private set; }

        /// <summary>
        /// Gets the brake fail time parameter.
        /// </summary>
        /// <value>The parameter containing the brake fail time, after which the function declares an error.</value>
        public ISafetyParameter BrakeFailTimeParameter { get; private set; }

        /// <summary>
        /// Gets the zero speed threshold parameter.
        /// </summary>
        /// <value>The parameter containing the maximum speed at which the function is confident the motor has
        /// stopped.</value>
        public ISafetyParameter ZeroSpeedThresholdParameter { get; private set; }

        /// <summary>
        /// Gets the speed control tolerance parameter.
        /// </summary>
        /// <value>The parameter containing the threshold value for the Speed control function.</value>
        public ISafetyParameter SpeedControlToleranceParameter { get; private set; }

        /// <summary>
        /// Gets the contactor response time parameter.
        /// </summary>
        /// <value>The parameter containing time after the motor has stopped before opening the safe contactors.
        /// </value>
        public ISafetyParameter ContactorResponseTimeParameter { get; private set; }

        /// <summary>
        /// Gets generate MSF alarms parameter.
        /// </summary>
        /// <value>The parameter containing the generate MSF alarms control option.</value>
        public ISafetyParameter GenerateMsfAlarmsParameter { get; private set; }

        /// <summary>
        /// Gets the ready parameter.
        /// </summary>
        /// <value>The parameter containing the ready status of the function.</value>
        public ISafetyParameter ReadyParameter { get; private set; }

        /// <summary>
        /// Gets the diagnostics parameter.
        /// </summary>
        /// <value>The parameter containing the diagnostics output.</value>
        public ISafetyParameter DiagnosticsParameter { get; private set; }

        /// <summary>
        /// Gets the error parameter.
        /// </summary>
        /// <value>The parameter containing the error status of the function.</value>
        public ISafetyParameter ErrorParameter { get; private set; }

        /// <summary>
        /// Gets the activate parameter.
        /// </summary>
        /// <value>The parameter containing the activate function switch.</value>
        public ISafetyParameter ActivateParameter { get; private set; }
        #endregion
        #region Override properties
        /// <summary>
        /// Gets the activate parameters.
        /// </summary>
        /// <value>Parameters which enable/disable the function.</value>
        /// <remarks>One or more <see langword="true"/> values in this collection means the function is activated;
        /// otherwise deactivated.</remarks>
        protected override ISafetyParameter[] ActivateParameters
        {
            // A new array is built on each read, so callers cannot change the function's parameter
            // set through the returned array. Only ActivateParameter decides whether this function
            // is activated.
            get { return new ISafetyParameter[]
                {
                    this.ActivateParameter
                }; }
        }

        /// <summary>
        /// Gets the input selector parameters.
        /// </summary>
        /// <value>Input selector parameters which can be read from the Virgo parameter
        /// back-end.</value>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                // A new array is built on each read. Every selector assigned in Initialise must be
                // listed here, or the back-end will not read it.
                return new InputSelectorParameter[]
                    {
                        this.BrakeReleaseParameter,
                        this.BrakeConfirmParameter,
                        this.BrakeUnlockParameter,
                        this.ContactorConfirmParameter,
                        this.ResetSourceParameter
                    };
            }
        }

        /// <summary>
        /// Gets the output selector parameters.
        /// </summary>
        /// <value>Output selector parameters which can be read from the Virgo parameter
        /// back-end.</value>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                // All six status outputs are listed here. Only the brake demand output is also
                // listed in OutputSelectorParametersRequiringValidation.
                return new OutputSelectorParameter[]
                    {
                        this.BrakeDemandParameter,
                        this.BrakeStoppedParameter,
                        this.BrakeHealthyParameter,
                        this.BrakeLockedParameter,
                        this.BrakeCoolingDownParameter,
                        this.BrakeStoppingTimeParameter
                    };
            }
        }

        /// <summary>
        /// Gets the output selector parameters that should be checked for not being set to
        /// this function.
        /// </summary>
        /// <value>Output selector parameters which require validation.</value>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get
            {
                // Only the brake demand output is checked for not being routed to this function.
                // The other status outputs are not checked.
                return new OutputSelectorParameter[]
                    {
                        this.BrakeDemandParameter
                    };
            }
        }

        /// <summary>
        /// Gets the attribute parameters.
        /// </summary>
        /// <value>Attribute parameters which can be read from the Virgo parameter back end.
        /// </value>
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                // GenerateMsfAlarmsParameter is null on drives without the alarm option, so this
                // array can contain a null entry. ActivateParameter is not listed here; it is
                // exposed only through ActivateParameters.
                return new ISafetyParameter[]
                    {
                        this.BrakeModeParameter,
                        this.BrakeCoolingTimeParameter,
                        this.BrakeResponseTimeParameter,
                        this.BrakeFailTimeParameter,
                        this.ZeroSpeedThresholdParameter,
                        this.SpeedControlToleranceParameter,
                        this.ContactorResponseTimeParameter,
                        this.GenerateMsfAlarmsParameter
                    };
            }
        }

        /// <summary>
        /// Gets the miscellaneous parameters.
        /// </summary>
        /// <value>Miscellaneous parameters which can be read from the Virgo parameter
        /// back-end.</value>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                // Ready, Error and Diagnostics are output-only parameters. They are grouped here
                // rather than with the attributes, and Ready is the one left out of
                // DiagnosticsParameters.
                return new ISafetyParameter[]
                    {
                        this.ErrorParameter,
                        this.DiagnosticsParameter,
                        this.ReadyParameter
                    };
            }
        }

        /// <summary>
        /// Gets the diagnostics parameters.
        /// </summary>
        /// <value>The parameters that are configured for this function and are required for diagnostics.</value>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            // This list must be kept in step with the other parameter lists by hand. It holds all
            // inputs, outputs and attributes plus Error and Diagnostics, but leaves out
            // ReadyParameter and ActivateParameter. It also holds GenerateMsfAlarmsParameter,
            // which may be null.
            get
            {
                return new ISafetyParameter[]
                    {
                        this.BrakeReleaseParameter,
                        this.BrakeConfirmParameter,
                        this.BrakeUnlockParameter,
                        this.ContactorConfirmParameter,
                        this.ResetSourceParameter,
                        this.BrakeDemandParameter,
                        this.BrakeStoppedParameter,
                        this.BrakeHealthyParameter,
                        this.BrakeLockedParameter,
                        this.BrakeCoolingDownParameter,
                        this.BrakeStoppingTimeParameter,
                        this.BrakeModeParameter,
                        this.BrakeCoolingTimeParameter,
                        this.BrakeResponseTimeParameter,
                        this.BrakeFailTimeParameter,
                        this.ZeroSpeedThresholdParameter,
                        this.SpeedControlToleranceParameter,
                        this.ContactorResponseTimeParameter,
                        this.GenerateMsfAlarmsParameter,
                        this.ErrorParameter,
                        this.DiagnosticsParameter
                    };
            }
        }
        #endregion
        #region Other properties
        /// <summary>
        /// Gets a value indicating whether this instance is alarm visible.
        /// </summary>
        /// <value><c>true</c> if this instance is alarm visible; otherwise, <c>false</c>.</value>
        public bool IsAlarmVisible
        {
            // A null GenerateMsfAlarmsParameter is the only sign that the drive does not support
            // the alarm option, even though it was requested with supportRequired: true. Every use
            // of that parameter in this class goes through this property first.
            get
            {
                // Check if the generate alarm parameter is supported
                return this.GenerateMsfAlarmsParameter != null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is alarm enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is alarm enabled; otherwise, <c>false</c>.</value>
        public bool IsAlarmEnabled
        {
            // Returns false rather than reading Value when the parameter is absent, so bindings
            // can read this property on drives without the alarm option.
            get { return (this.IsAlarmVisible) ? this.GenerateMsfAlarmsParameter.Value.AsBool : false; }
        }
        #endregion
        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionSbc"/> class.
        /// </summary>
        /// <param name="functionTemplate">The function template used to create a function instance for the system setup.</param>
        /// <param name="functionNumber">The function number indicates which function instance is involved.</param>
        public FunctionSbc(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }
        #endregion
        #region FunctionBase Implementation

        /// <summary>
        /// Through this method it will be possible to do some tasks when activating the function.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // ResetSourceParameter is used without a null check, so Initialise must assign it
            // before Activate is called.
            this.ResetSourceParameter.ParameterValueChanged += this.OnResetSourceParameterValueChanged;
            // The alarm handler is attached only when the parameter exists. Release and Dispose
            // use the same guard so that each subscription has a matching unsubscription.
            if (this.IsAlarmVisible)
            {
                this.GenerateMsfAlarmsParameter.ParameterValueChanged += this.GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Through this method it will be possible to do some tasks when releasing the function.
        /// </summary>
        internal override void Release()
        {
            // Mirrors the subscriptions made in Activate. If a handler is added to Activate, it
            // must be removed here and in Dispose as well, or the parameter keeps this function
            // alive and keeps calling it.
            this.ResetSourceParameter.ParameterValueChanged -= this.OnResetSourceParameterValueChanged;
            if (this.IsAlarmVisible)
            {
                this.GenerateMsfAlarmsParameter.ParameterValueChanged -= this.GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Release();
        }

        /// <summary>
        /// Releases the event subscriptions held by the function.
        /// </summary>
        public override void Dispose()
        {
            // Repeats the unsubscriptions from Release, so a function that is disposed without
            // being released first still detaches its handlers.
            this.ResetSourceParameter.ParameterValueChanged -= this.OnResetSourceParameterValueChanged;
            if (this.IsAlarmVisible)
            {
                this.GenerateMsfAlarmsParameter.ParameterValueChanged -= this.GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Dispose();
        }

        /// <summary>
        /// Method to initialise what the function does.
        /// </summary>
        /// <param name="mainViewModel">The main view model which is associated with the function.</param>
        /// <remarks>This method is called so that the function can be initialized.</remarks>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // Call the base class for initialization
            base.Initialise(mainViewModel);
            // Get the parameters based on the support parameter names.
            this.BrakeReleaseParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SBrakeReleaseCommand, this, supportRequired: true);
            this.BrakeConfirmParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SBrakeConfirm, this, supportRequired: true);
            this.BrakeUnlockParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SBrakeUnlock, this, supportRequired: true);
            this.ContactorConfirmParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SContactorConfirm, this, supportRequired: true);
            this.ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SReset, this, supportRequired: true);
            this.BrakeDemandParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SBrakeDemand, this, supportRequired: true);
            this.BrakeStoppedParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SBrakeStopped, this, supportRequired: true);
            this.BrakeHealthyParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SBrakeHealthy, this, supportRequired: true);
            this.BrakeLockedParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SBrakeLocked, this, supportRequired: true);
            this.BrakeCoolingDownParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SBrakeCoolingDown, this, supportRequired: true);
            this.BrakeStoppingTimeParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SBrakeStoppingTime, this, supportRequired: true);
            // The brake mode uses the enum radio variant and Diagnostics uses the diagnostic
            // variant. Every other attribute is created as a plain safety parameter.
            this.BrakeModeParameter = mainViewModel.ParameterFactory.GenerateEnumRadioParameter(SBrakeMode, this, supportRequired: true);
            this.BrakeCoolingTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SBrakeCoolingTime, this, supportRequired: true);
            this.BrakeResponseTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SBrakeResponseTime, this, supportRequired: true);
            this.BrakeFailTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SBrakeFailTime, this, supportRequired: true);
            this.ZeroSpeedThresholdParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SZeroSpeedThreshold, this, supportRequired: true);
            this.ContactorResponseTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SContactorResponseTime, this, supportRequired: true);
            this.SpeedControlToleranceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSpeedControlTolerance, this, supportRequired: true);
            this.ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SActivate, this, supportRequired: true);
            this.ErrorParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SError, this, supportRequired: true);
            this.DiagnosticsParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SDiagnostics, this, supportRequired: true);
            this.ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SReady, this, supportRequired: true);
            // GenerateMsfAlarmsParameter is assigned last. The IsAlarmVisible check below reads
            // it, and so does Activate.
            this.GenerateMsfAlarmsParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SGenerateMsfAlarms, this, supportRequired: true);

            // The mnemonic flag is set only when the drive supports the alarm parameter, since a
            // null parameter cannot be configured.
            if (this.IsAlarmVisible)
            {
                this.GenerateMsfAlarmsParameter.HasBooleanMnemonics = true;
            }

            // Runs after every parameter is assigned, because Activate dereferences
            // ResetSourceParameter and reads GenerateMsfAlarmsParameter through IsAlarmVisible.
            // Moving this above the assignments would make Activate dereference an unassigned
            // ResetSourceParameter.
            if (this.IsEnabled)
            {
                this.Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Attribute Validation action can be implemented here if needed. If not, return true.
        /// </summary>
        /// <returns>True if validation succeeds; otherwise False.</returns>
        protected override bool AttributeValidation()
        {
            var valid = true;

            // Warn the user if trying to use reset with function reset, validation will continue
            if (this.ResetSourceParameter.Value == (PValue)0.002m)
            {
                // Only the reset-source value tested above reaches this check. The null chain lets
                // validation run before the main view model, system setup or system reset selector
                // exist. In that case no warning is added and valid stays true.
                if (this._mainViewModel != null && this._mainViewModel.SystemSetup != null && this._mainViewModel.SystemSetup.SystemResetSelectorParameter != null
                && this._mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == (PValue)0.001m)
                {

                    // A warning still fails validation here, so AttributeValidation returns false
                    // even though the code goes on to the alarm check.
                    this.AddWarning(string.Format(Strings.SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                    valid = false;
                }
            }

            // CheckChainForGenerateMsfAlarms sits on the left of && so it always runs, even when
            // valid is already false. With the operands swapped, a failed reset check would
            // short-circuit and skip the alarm check and its warnings.
            valid = this.CheckChainForGenerateMsfAlarms(this.GenerateMsfAlarmsParameter) && valid;

            return valid;
        }

        /// <summary>
        /// When the reset source changes re-validate the function
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">Event arguments</param>
        private void OnResetSourceParameterValueChanged(object sender, OptionViewCommon.Events.ParameterValueChangedEventArgs e)
        {
            // Re-validates all active functions, so the reset warning in AttributeValidation
            // appears or clears as soon as the reset source selection changes.
            this.ValidateActiveFunctions();
        }
        #endregion

        /// <summary>
        /// Handles the ParameterValueChanged event of the GenerateMsfAlarmsParameter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="OptionViewCommon.Events.ParameterValueChangedEventArgs"/> instance containing the event data.</param>
        private void GenerateMsfAlarmsParameter_ValueChanged(object sender, OptionViewCommon.Events.ParameterValueChangedEventArgs e)
        {
            // IsAlarmEnabled has no backing field and is derived from the parameter value, so the
            // notification has to be raised by hand whenever that value changes.
            this.RaisePropertyChanged(() => this.IsAlarmEnabled);
            // Validation is re-run because the result of CheckChainForGenerateMsfAlarms depends on
            // this value. The same applies to the other active functions.
            this.ValidateActiveFunctions();
        }
    }
}
