namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    using NLog;

    /// <summary>
    /// The non-equivalent input Function: holds the parameters of the function 
    /// and validates its reset attributes.
    /// </summary>
    public class FunctionSneqv : FunctionBase
    {
        /// <summary>
        /// Defines a strongly typed instance of <see cref="NLog.Logger"/> for the <see cref="FunctionSneqv"/> class
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The mnemonic for the 'Sneqv' parameter
        /// </summary>
        private const string SEqv = "Sneqv";

        /// <summary>
        /// The mnemonic for the 'ChaInSource' parameter
        /// </summary>
        private const string SInputA = "ChaInSource";

        /// <summary>
        /// The mnemonic for the 'ChbInSource' parameter
        /// </summary>
        private const string SInputB = "ChbInSource";

        /// <summary>
        /// The mnemonic for the 'Out' parameter
        /// </summary>
        private const string SOutput = "Out";

        /// <summary>
        /// The mnemonic for the 'ResetInSource' parameter
        /// </summary>
        private const string SReset = "ResetInSource";

        /// <summary>
        /// The mnemonic for the 'DiscrepancyMonitoringTime' parameter
        /// </summary>
        private const string SDiscrepancyMonitoringTime = "DiscrepancyMonitoringTime";

        /// <summary>
        /// The mnemonic for the 'AutoReset' parameter
        /// </summary>
        private const string SAutoReset = "AutoReset";

        /// <summary>
        /// The mnemonic for the 'Activate' parameter
        /// </summary>
        private const string SActivate = "Activate";

        /// <summary>
        /// The mnemonic for the 'ErrorOut' parameter
        /// </summary>
        private const string SError = "ErrorOut";

        /// <summary>
        /// The mnemonic for the 'DiagnosticOut' parameter
        /// </summary>
        private const string SDiagnostics = "DiagnosticOut";
        
        /// <summary>
        /// The mnemonic for the 'ReadyOut' parameter
        /// </summary>
        private const string SReady = "ReadyOut";

        /// <summary>
        ///  Gets the <see cref="ISafetyParameter"/> associated with the 
        ///  'Activate' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.ISafetyParameter ActivateParameter
        {
            get;
            private set;
        }
                
        /// <summary>
        /// Gets the <see cref="InputSelectorParameter"/> associated with the 
        /// 'ChaInSource' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.InputSelectorParameter InputSelectorAParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="InputSelectorParameter"/> associated with the 
        /// 'ChbInSource' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.InputSelectorParameter InputSelectorBParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="InputSelectorParameter"/> associated with the 
        /// 'ResetInSource' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.InputSelectorParameter ResetSourceParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="OutputSelectorParameter"/>  associated with the 
        /// 'Out' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.OutputSelectorParameter OutputParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="SafetyParameter"/> associated with the 
        /// 'AutoReset' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.ISafetyParameter AutoResetParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="SafetyParameter"/> associated with the 
        /// 'DiscrepancyMonitoringTime' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.ISafetyParameter DiscrepancyMonitoringTimeParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="SafetyParameter"/> associated with the 
        /// 'ErrorOut' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.ISafetyParameter ErrorParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="SafetyParameter"/> associated with the 
        /// 'DiagnosticOut' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.ISafetyParameter DiagnosticsParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the <see cref="SafetyParameter"/> associated with the 
        /// 'ReadyOut' <see cref="FenveZa.Parameters.Behavioral.Base.IBaseParameter"/>
        /// </summary>
        public Parameters.ISafetyParameter ReadyParameter
        {
            get;
            private set;
        }
                
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionSneqv"/> class. 
        /// </summary>
        /// <param name="functionTemplate">The <see cref="Setup.FunctionTemplate"/> used to create the Function</param>
        /// <param name="functionNumber">The unique identifier (within the launcher) for the Function</param>
        public FunctionSneqv(Setup.FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        /// <summary>
        /// Perfroms the required initialisation for sub classed objects.
        /// </summary>
        /// <param name="mainViewModel">The Main view model to which this Function belongs</param>
        internal override void Initialise(Setup.SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);
            
            // Every parameter name is built from the same prefix, this function's number and the
            // parameter mnemonic, so several instances of this function each get their own
            // separate parameter set.
            this.InputSelectorAParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(this.NameBuilder(SEqv, this.Number, SInputA), this, true);
            this.InputSelectorBParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(this.NameBuilder(SEqv, this.Number, SInputB), this, true);
            this.ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(this.NameBuilder(SEqv, this.Number, SReset), this, true);
            this.OutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(this.NameBuilder(SEqv, this.Number, SOutput), this, true);
            this.AutoResetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(this.NameBuilder(SEqv, this.Number, SAutoReset), this, true);
            this.DiscrepancyMonitoringTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(this.NameBuilder(SEqv, this.Number, SDiscrepancyMonitoringTime), this, true);
            this.ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(this.NameBuilder(SEqv, this.Number, SActivate), this, true);
            this.ErrorParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(this.NameBuilder(SEqv, this.Number, SError), this, true);
            this.DiagnosticsParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(this.NameBuilder(SEqv, this.Number, SDiagnostics), this, true);
            this.ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(this.NameBuilder(SEqv, this.Number, SReady), this, true);
            
            // A function that is already enabled when it is loaded subscribes at once, in the same
            // way as the datum function.
            if (this.IsEnabled)
            {
                this.Activate(mainViewModel);
            }
        }
        
        /// <summary>
        /// Operates when the function is made active.
        /// </summary>
        /// <param name="mainViewModel">The Main view model to which this Function belongs</param>
        internal override void Activate(Setup.SetupMainViewModel mainViewModel)
        {
            // The boolean mnemonics flag is set before the change handlers are attached, so the
            // auto reset value is presented as a boolean whenever the function is active.
            this.AutoResetParameter.HasBooleanMnemonics = true;
            // Each call to Activate adds another handler to each parameter, so every activation
            // must be paired with a Release or a Dispose.
            this.ResetSourceParameter.ParameterValueChanged += this.OnResetSourceParameterValueChanged;
            this.AutoResetParameter.ParameterValueChanged += this.OnAutoResetParameterValueChanged;
            
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Operates when the function is released.
        /// </summary>
        internal override void Release()
        {
            this.ResetSourceParameter.ParameterValueChanged -= this.OnResetSourceParameterValueChanged;
            this.AutoResetParameter.ParameterValueChanged -= this.OnAutoResetParameterValueChanged;
            
            base.Release();
        }

        /// <summary>
        /// Performs the required clean up for this object.
        /// </summary>
        public override void Dispose()
        {
            // Dispose repeats the unsubscription done in Release, because removing a handler that
            // is not attached has no effect.
            this.ResetSourceParameter.ParameterValueChanged -= this.OnResetSourceParameterValueChanged;
            this.AutoResetParameter.ParameterValueChanged -= this.OnAutoResetParameterValueChanged;
            
            base.Dispose();
        }

        /// <summary>
        /// Gets the 'Activate' <see cref="SafetyParameter"/> parameter
        /// </summary>
        protected override Parameters.ISafetyParameter[] ActivateParameters
        {
            get
            {
                return new Parameters.ISafetyParameter[] { this.ActivateParameter };
            }
        }

        /// <summary>
        /// Gets the <see cref="Parameters.InputSelectorParameter"/> parameters associated with this Function
        /// </summary>
        public override Parameters.InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                return new Parameters.InputSelectorParameter[] 
                { 
                    this.InputSelectorAParameter, 
                    this.InputSelectorBParameter, 
                    this.ResetSourceParameter 
                };
            }
        }

        /// <summary>
        /// Gets the <see cref="Parameters.OutputSelectorParameter"/> parameter associated with this Function
        /// </summary>
        public override Parameters.OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                return new Parameters.OutputSelectorParameter[] 
                { 
                    this.OutputParameter 
                };
            }
        }

        /// <summary>
        /// Gets the attribute <see cref="SafetyParameter"/> parameters
        /// </summary>
        protected override Parameters.ISafetyParameter[] AttributeParameters
        {
            get
            {
                // Both attributes in this list trigger AttributeValidation when they are updated,
                // even though the validation itself reads only the auto reset setting and the
                // reset source.
                return new Parameters.ISafetyParameter[] 
                { 
                    this.AutoResetParameter,
                    this.DiscrepancyMonitoringTimeParameter
                };
            }
        }

        /// <summary>
        /// Gets the miscellaneous (from 'Misc' on the menu) <see cref="SafetyParameter"/> parameters
        /// </summary>
        protected override Parameters.ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                return new Parameters.ISafetyParameter[] 
                {
                    this.ErrorParameter, 
                    this.DiagnosticsParameter,
                    this.ReadyParameter
                };
            }
        }
                        
        /// <summary>
        /// Gets the diagnostics <see cref="Parameters.SafetyParameter"/> parameters
        /// </summary>
        protected override Parameters.ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                return new Parameters.ISafetyParameter[] 
                { 
                    this.InputSelectorAParameter, 
                    this.InputSelectorBParameter,
                    this.OutputParameter,
                    this.AutoResetParameter,
                    this.DiscrepancyMonitoringTimeParameter,
                    this.ErrorParameter, 
                    this.DiagnosticsParameter
                };
            }
        }

        /// <summary>
        /// Gets a typed <see cref="ISafetyParameter"/>[] which contains all 
        /// parameters that determine whether the function can act as 
        /// a reset function for auto reset or initial startup.
        /// </summary>
        protected override Parameters.ISafetyParameter[] ResetOnStartupOrAutoParameters
        {
            get
            {
                // Only the auto reset setting decides whether this function can serve as a reset
                // on startup or as an automatic reset.
                return new Parameters.ISafetyParameter[]
                { 
                    this.AutoResetParameter
                };
            }
        }

        /// <summary>
        /// Gets a value indicating whether the automatic reset prarmeter is set to true
        /// </summary>
        public bool IsAutoReset
        {
            get
            {
                // This reads the current auto reset value on every call and stores nothing, so
                // callers have to be told when it changes.
                return this.AutoResetParameter.Value.AsBool;
            }
        }

        /// <summary>
        /// Validation called when AttributeParameters are updated.
        /// </summary>
        /// <returns>return a bool depending on whether the parameters are valid</returns>
        protected override bool AttributeValidation()
        {
            // Only one warning is ever added per pass, because the two checks below are exclusive
            // branches of a single if-else.
            bool valid = true;

            //// warning if reset is set to one 
            if (this.ResetSourceParameter.Value == 0.001M)
            {
                if (false == this.IsAutoReset)
                {
                    this.AddWarning(string.Format(Strings.SR.ResetWarning_ResetDisabledAutoResetOff));
                    valid = false;
                }
            }

            //// warning if reset is set to two and the system reset is set to one
            else if (this.ResetSourceParameter.Value == 0.002M
                     && null != this._mainViewModel
                     && null != this._mainViewModel.SystemSetup
                     && null != this._mainViewModel.SystemSetup.SystemResetSelectorParameter
                     && this._mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == 0.001M)
            {
                this.AddWarning(string.Format(Strings.SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Called when the ResetSourceParameter value changes
        /// </summary>
        /// <param name="sender">The parameter associated with this event</param>
        /// <param name="e">Arguments associated with this event</param>
        private void OnResetSourceParameterValueChanged(object sender, OptionViewCommon.Events.ParameterValueChangedEventArgs e)
        {
            // A change of reset source can make this function's reset choice conflict with the
            // system reset setting, so every active function is validated again.
            this.ValidateActiveFunctions();
        }

        /// <summary>
        /// Called when the AutoReset SafetyParameter value changes
        /// </summary>
        /// <param name="sender">The parameter associated with this event</param>
        /// <param name="e">Arguments associated with this event</param>
        private void OnAutoResetParameterValueChanged(object sender, OptionViewCommon.Events.ParameterValueChangedEventArgs e)
        {
            // The change is raised for IsAutoReset because it is a computed property that the view
            // cannot otherwise see change.
            this.RaisePropertyChanged(() => this.IsAutoReset);
            // Changing auto reset changes the outcome of the reset source rule, so all active
            // functions are validated again.
            this.ValidateActiveFunctions();
        }
    }
}
