namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
    using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
    using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
    using ViewModels.Setup;

    /// <summary>
    /// Safe limited position function
    /// </summary>
    public class FunctionSlp : FunctionBase
    {
        #region Fields

        /// <summary>
        /// Logger fields.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        #region Mnemonics
        /// <summary>
        /// Mnemonic lead-in string for this function type.
        /// </summary>
        private const string Slp = "Slp";
        // Input mnemonic names
        private const string SOpMode = "OpmodeInSource";
        // Output mnemonic names
        private const string SOutput = "DemandOut";
        private const string SSafetyActive = "SafetyActiveOut";
        // Setup mnemonic names
        private const string SResetSelector = "ResetInSource";
        private const string SLowerPosition = "LowerSafePosition";
        private const string SUpperPosition = "UpperSafePosition";
        private const string SDecelerationQ2 = "Q2Deceleration";
        private const string SDecelerationQ4 = "Q4Deceleration";
        // Miscellaneous mnemonic names
        private const string SErrorOutput = "ErrorOut";
        private const string SDiagnosticOutput = "DiagnosticOut";
        private const string SActivate = "Activate";
        private const string SReady = "ReadyOut";
		private const string SGenerateMsfAlarms = "GenerateMsfAlarms";
        #endregion
        #endregion

        #region Properties

        #region Setup Parameters

        /// <summary>
        /// The activate parameter interface
        /// </summary>
        public ISafetyParameter ActivateParameter
        {
            get;
            private set;
        }
        
        /// <summary>
        /// The safe limited position (SLP) op mode selector parameter interface
        /// </summary>
        public InputSelectorParameter SlpOpModeSelectorParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Represents the FuncSlp 1, 2, 3, 4 byte input (ResetIn) configuration parameter
        /// </summary>
        public InputSelectorParameter ResetSourceParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Represents the FuncSlp 1, 2, 3, 4 safe position output
        /// </summary>
        public OutputSelectorParameter SlpOutputParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Represents the FuncSlp 1, 2, 3, 4 safety active output
        /// </summary>
        public OutputSelectorParameter SlpSafetyActiveParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// The safe limited position (SLP) lower position parameter interface
        /// </summary>
        public ISafetyParameter SlpLowerPosition
        {
            get;
            private set;
        }

        /// <summary>
        /// The safe limited position (SLP) upper position parameter interface
        /// </summary>
        public ISafetyParameter SlpUpperPosition
        {
            get;
            private set;
        }

        /// <summary>
        /// The safe limited position (SLP) deceleration Q2 parameter interface
        /// </summary>
        public ISafetyParameter SlpDecelerationQ2
        {
            get;
            private set;
        }

        /// <summary>
        /// The safe limited position (SLP) deceleration Q4 parameter interface
        /// </summary>
        public ISafetyParameter SlpDecelerationQ4
        {
            get;
            private set;
        }

		/// <summary>
        /// Gets the SlpGenerateMsfAlarms Parameter.
        /// </summary>
        public ISafetyParameter GenerateMsfAlarmsParameter
        {
            get;
            private set;
        }

        #endregion

        #region Miscellaneous Parameters

        /// <summary>
        /// Represents the FuncSlp 1, 2, 3, 4 error output
        /// </summary>
        public ISafetyParameter ErrorOutputParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Represents the FuncSlp 1, 2, 3, 4 diagnostics output
        /// </summary>
        public ISafetyParameter DiagnosticOutputParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Represents the FuncSlp 1, 2, 3, 4 ready output
        /// </summary>
        public ISafetyParameter ReadyParameter
        {
            get;
            private set;
        }

        #endregion 
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the FunctionSlp class.
        /// </summary>
        /// <param name="functionTemplate">The reference function template.</param>
        /// <param name="functionNumber">The function instance number from 1 - 4.</param>
        public FunctionSlp(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Initializes the base objects.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // The base initialisation runs first. The parameter names below are built from Number
            // and the parameters register against this instance.
            base.Initialise(mainViewModel);

            // Setup Mnemonics
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Slp, Number, SActivate), this, true);
            SlpOpModeSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(Slp, Number, SOpMode), this, true);
            ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(Slp, Number, SResetSelector), this, true);
            SlpOutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Slp, Number, SOutput), this, true);
            SlpSafetyActiveParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Slp, Number, SSafetyActive), this, true);
            SlpLowerPosition = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Slp, Number, SLowerPosition), this, true);
            SlpUpperPosition = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Slp, Number, SUpperPosition), this, true);
            SlpDecelerationQ2 = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Slp, Number, SDecelerationQ2), this, true);
            SlpDecelerationQ4 = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Slp, Number, SDecelerationQ4), this, true);

            // Capture Mnemonics
            // Output mnemonics
            ErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Slp, Number, SErrorOutput), this, true);
            DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(NameBuilder(Slp, Number, SDiagnosticOutput), this, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Slp, Number, SReady), this, true);

            // MSF alarm enable mnemonic
            GenerateMsfAlarmsParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Slp, Number, SGenerateMsfAlarms), this, true);
            // HasBooleanMnemonics is set only when the factory returned a parameter.
            // IsAlarmVisible is false when GenerateMsfAlarmsParameter is null, and setting the
            // flag on a null parameter would throw.
            if (IsAlarmVisible) 
            {
                // The MSF alarm enable is a boolean parameter
                GenerateMsfAlarmsParameter.HasBooleanMnemonics = true;
            }

            // Handlers are attached and the first functions-changed event is raised only for an
            // enabled function. A disabled one stays detached until Activate is called for it.
            if (IsEnabled)
            {
                // Activate this function if it is Enabled
                Activate(mainViewModel);
                // Initial update of the function entity.
                RaiseFunctionsChangedEvent();
            }
        }

        /// <summary>
        /// Activates to function to any changes between SafetyParameterSet and VirgoController.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // The reset source gets its own handler because a change to it re-validates all active
            // functions, not only this one. The reset clash warning depends on the system setup as
            // well.
            this.ResetSourceParameter.ParameterValueChanged += this.OnResetSourceParameterValueChanged;
            this.SlpLowerPosition.ParameterValueChanged += this.ReValidate;
            this.SlpUpperPosition.ParameterValueChanged += this.ReValidate;
            this.SlpDecelerationQ2.ParameterValueChanged += this.ReValidate;
            this.SlpDecelerationQ4.ParameterValueChanged += this.ReValidate;
            // The alarm handler is attached only when the parameter exists. Release and Dispose
            // apply the same test, so detaching always matches attaching.
            if (IsAlarmVisible)
            {
                this.GenerateMsfAlarmsParameter.ParameterValueChanged += this.GenerateMsfAlarmsParameter_ValueChanged;
            }
            
            // The base activation runs after this function's own handlers are attached.
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Detach the parameter value changed handler from the Safety function parameters.
        /// </summary>
        internal override void Release()
        {
            // This list mirrors the one in Activate and must be kept in step with it, or handlers
            // would stay attached and keep this instance alive.
            this.ResetSourceParameter.ParameterValueChanged -= this.OnResetSourceParameterValueChanged;
            this.SlpLowerPosition.ParameterValueChanged -= this.ReValidate;
            this.SlpUpperPosition.ParameterValueChanged -= this.ReValidate;
            this.SlpDecelerationQ2.ParameterValueChanged -= this.ReValidate;
            this.SlpDecelerationQ4.ParameterValueChanged -= this.ReValidate;
            if (IsAlarmVisible)
            {
                this.GenerateMsfAlarmsParameter.ParameterValueChanged -= this.GenerateMsfAlarmsParameter_ValueChanged;
            }

            // The handlers are detached before the base release runs.
            base.Release();
        }

        /// <summary>
        /// Dispose this instance.
        /// </summary>
        public override void Dispose()
        {
            // This repeats the Release detaching, so Dispose is enough even if Release was never
            // called. Removing a handler that is not attached does nothing.
            this.ResetSourceParameter.ParameterValueChanged -= this.OnResetSourceParameterValueChanged;
            this.SlpLowerPosition.ParameterValueChanged -= this.ReValidate;
            this.SlpUpperPosition.ParameterValueChanged -= this.ReValidate;
            this.SlpDecelerationQ2.ParameterValueChanged -= this.ReValidate;
            this.SlpDecelerationQ4.ParameterValueChanged -= this.ReValidate;
            if (IsAlarmVisible)
            {
                this.GenerateMsfAlarmsParameter.ParameterValueChanged -= this.GenerateMsfAlarmsParameter_ValueChanged;
            }

            // The handlers are detached before the base disposal runs.
            base.Dispose();
        }
        
        /// <summary>
        /// Validates the SLP Function.
        /// </summary>
        /// <returns>True if validation phases has passed, False otherwise.</returns>
        protected override bool AttributeValidation()
        {
            bool validationStatus = true;


            // Check if Reset source is disabled and System reset is enabled
            if (ResetSourceParameter.Value == 0.002M && _mainViewModel != null)
            {
                // Each link of the SystemSetup chain is tested for null first, so the warning is
                // simply skipped until the system setup and its reset selector exist.
                if (_mainViewModel.SystemSetup != null && _mainViewModel.SystemSetup.SystemResetSelectorParameter != null && _mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == 0.001M)
                {
                    AddWarning(string.Format(SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                    // A clash between this function's reset source and the system reset makes
                    // validation fail as well as adding the warning.
                    validationStatus = false;
                }
            }

            //Validation for MSF Alarm Enabled parameter. Should be no parameters between connected with MSF alarm parameter.

            validationStatus &= CheckChainForGenerateMsfAlarms(GenerateMsfAlarmsParameter);

            // The &= keeps every earlier failure. A later passing check cannot turn a false status
            // back to true, and every check still runs so that all warnings are collected.
            validationStatus &= ValidateRangeLimits(SlpLowerPosition, SlpUpperPosition);

            return validationStatus;
        }
        #endregion

        #region Getters

        /// <summary>
        /// Gets the enabled function parameters.
        /// </summary>
        /// <value>
        /// The enabled parameters.
        /// </value>
        protected override ISafetyParameter[] ActivateParameters { get { return new[] { ActivateParameter }; } }

        /// <summary>
        /// Gets the safety parameters to use for validation.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                // A new array is built on every read. GenerateMsfAlarmsParameter may be null here
                // when this function has no alarm parameter.
                return new[] 
                {
                    SlpLowerPosition, 
                    SlpUpperPosition, 
                    SlpDecelerationQ2, 
                    SlpDecelerationQ4, 
                    GenerateMsfAlarmsParameter
                };
            }
        }

        /// <summary>
        /// Gets the function's miscellaneous tool parameters.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                return new[] { ErrorOutputParameter, DiagnosticOutputParameter, ReadyParameter };
            }
        }

        /// <summary>
        /// Gets the input selector list.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                // The op mode selector comes before the reset source in this array.
                return new[] { SlpOpModeSelectorParameter, ResetSourceParameter };
            }
        }

        /// <summary>
        /// Gets the output selector list.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                return new[] { SlpOutputParameter, SlpSafetyActiveParameter };
            }
        }

        /// <summary>
        /// Gets the output selector list to validate in total function count out of function count.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get
            {
                // Only the demand output is checked in the function output count. The safety
                // active output is left out.
                return new[] { SlpOutputParameter };
            }
        }

        /// <summary>
        /// Gets the diagnostics parameters used to validate this function.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters { 
            get
            {
                // ActivateParameter and ReadyParameter are not in this list.
                return new ISafetyParameter[] 
                {
                    SlpOpModeSelectorParameter,
                    ResetSourceParameter,
                    SlpOutputParameter,
                    SlpSafetyActiveParameter,
                    SlpLowerPosition,
                    SlpUpperPosition,
                    SlpDecelerationQ2,
                    SlpDecelerationQ4,
                    GenerateMsfAlarmsParameter,
                    ErrorOutputParameter,
                    DiagnosticOutputParameter
                };
            }
        }

        /// <summary>
        /// This function is linked to the function named "SDM".
        /// </summary>
        internal override string[] LinkedFunctionNames
        {
            get { return new[] { "SDM" }; }
        }

        /// <summary>
        /// Gets value indicating the presence of the GenerateMsfAlarms.
        /// </summary>
        public bool IsAlarmVisible
        {
            get 
            {
                // Whether the alarm parameter exists decides all of the alarm handling: the
                // boolean flag, attaching its handler and computing IsAlarmEnabled.
                return this.GenerateMsfAlarmsParameter != null;
            }
        }

        /// <summary>
        /// Gets value indicating whether the Alarms are enabled or not.
        /// </summary>
        public bool IsAlarmEnabled
        {
            get
            {
                // The && stops Value from being read when the parameter is absent.
                return IsAlarmVisible && GenerateMsfAlarmsParameter.Value.AsBool;
            }
        }
        #endregion
        
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Every active function is validated, because this function's reset source affects the
            // reset clash warning.
            ValidateActiveFunctions();
        }

        private void ReValidate(object sender, ParameterValueChangedEventArgs e)
        {
            // Changes that arrive before initialisation finishes are ignored, so loading the
            // values does not start validation early.
            if (this.IsInitialised)
            {
                this.RaiseFunctionVmValidate();
            }
        }

        private void GenerateMsfAlarmsParameter_ValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // The binding is told to refresh IsAlarmEnabled before validation. Functions validated
            // after this read the new alarm state.
            RaisePropertyChanged(() => this.IsAlarmEnabled);
            ValidateActiveFunctions();
        }
    }
}
