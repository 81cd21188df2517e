namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;

    /// <summary>
    /// SS1 safety function class.
    /// </summary>
    public class FunctionSs1 : FunctionBase
    {
        /// <summary>
        /// The SS1 input selector code name.
        /// </summary>
        private const string SInputSelector = "Ss2InSource";

        /// <summary>
        /// The SS1 stopped output code name.
        /// </summary>
        private const string SStopped = "Ss2DemandOut";

        /// <summary>
        /// The SS1 reset selector code name.
        /// </summary>
        private const string SResetSelector = "Ss2ResetInSource";

        /// <summary>
        /// The SS1 stop request output code name.
        /// </summary>
        private const string SStopRequest = "Ss2StopRequest";

        /// <summary>
        /// The SS1 stop mode parameter code name.
        /// </summary>
        private const string SStopMode = "Ss2StopMode";

        /// <summary>
        /// The SS1 stop deceleration parameter code name.
        /// </summary>
        private const string SStopDeceleration = "Ss2StopDeceleration";

        /// <summary>
        /// The SS1 stop dwell parameter code name.
        /// </summary>
        private const string SStopDwellTime = "Ss2StopDwellTime";

        /// <summary>
        /// The SS1 stop time parameter code name.
        /// </summary>
        private const string SStopTime = "Ss2StopTime";

        /// <summary>
        /// The zero speed tolerance parameter code name.
        /// </summary>
        private const string SZeroTolerance = "Ss2ZeroSpeedTolerance";

        /// <summary>
        /// The speed control inn tolerance parameter code name.
        /// </summary>
        private const string SSpeedControlTolerance = "Ss2SpeedControlTolerance";

        /// <summary>
        /// The Ss1 Error output.
        /// </summary>
        private const string SErrorOutput = "Ss2ErrorOut";

        /// <summary>
        /// The Ss1 diagnostic output.
        /// </summary>
        private const string SDiagnosticOutput = "Ss2DiagnosticOut";

        /// <summary>
        /// The Ss1 activate parameter code name.
        /// </summary>
        private const string SsActivate = "Ss2Activate";

        /// <summary>
        /// The Ss1 ready for stop parameter code name.
        /// </summary>
        private const string SReady = "Ss2ReadyOut";

        /// <summary>
        /// The STO control input selector code name.
        /// </summary>
        private const string StoControlSelector = "StoCtrlSource";

        /// <summary>
        /// The STO force to safe input selector code name.
        /// </summary>
        private const string StoForceToSafe = "StoFtsSource";

        /// <summary>
        /// The STO diagnostics output code name.
        /// </summary>
        private const string StoDiagnostics = "StoDiagnosticOut";

        /// <summary>
        /// The STO activate parameter code name.
        /// </summary>
        private const string StoActivate = "StoActivate";

        /// <summary>
        /// The STO AND block output code name.
        /// </summary>
        private const string AndOutput = "Sand10Out";

        /// <summary>
        /// The STO AND block input A code name.
        /// </summary>
        private const string AndInputA = "Sand10InaInSource";

        /// <summary>
        /// The STO AND block input B code name.
        /// </summary>
        private const string AndInputB = "Sand10InbInSource";

        /// <summary>
        /// The STO AND block activate code name.
        /// </summary>
        private const string AndActivate = "Sand10Activate";

        /// <summary>
        /// The class logger.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Gets or sets the STO activate parameter.
        /// </summary>
        private ISafetyParameter StoActivateParameter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the SS1 activate parameter.
        /// </summary>
        private ISafetyParameter SsActivateParameter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the stop AND activate parameter.
        /// </summary>
        private ISafetyParameter AndActivateParameter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the STO control selector parameter.
        /// </summary>
        private InputSelectorParameter ControlSelectorParameter
        {
            // Its value is overwritten with the stopped output's address whenever this module
            // links it, and restored to default by Release only when the STO combination was not
            // enabled.
            get;
            set;
        }

        /// <summary>
        /// Gets the STO force to safe selector parameter.
        /// </summary>
        public InputSelectorParameter StoForceToSafeParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the STO diagnostic parameter.
        /// </summary>
        public ISafetyParameter StoDiagnosticParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the and input A selector parameter.
        /// </summary>
        private InputSelectorParameter AndInputAParameter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the and Input B selector parameter.
        /// </summary>
        private InputSelectorParameter AndInputBParameter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the and output selector parameter.
        /// </summary>
        private OutputSelectorParameter AndOutputParameter
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the input selector parameter.
        /// </summary>
        public InputSelectorParameter InputSelectorParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the stopped parameter.
        /// </summary>
        public OutputSelectorParameter StoppedParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the stop request parameter.
        /// </summary>
        public OutputSelectorParameter StopRequestParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the stop mode parameter.
        /// </summary>
        public ISafetyParameter StopModeParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the speed control tolerance parameter.
        /// </summary>
        public ISafetyParameter SpeedControlToleranceParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the stop deceleration parameter.
        /// </summary>
        public ISafetyParameter StopDecelerationParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the dwell time before fault parameter.
        /// </summary>
        public ISafetyParameter StopDwellTimeParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the stop time parameter.
        /// </summary>
        public ISafetyParameter StopTimeParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the zero speed tolerance parameter.
        /// </summary>
        public ISafetyParameter ZeroToleranceParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the reset selector parameter.
        /// </summary>
        public InputSelectorParameter ResetSelectorParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the error output parameter.
        /// </summary>
        public ISafetyParameter ErrorOutputParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the diagnostic output parameter.
        /// </summary>
        public ISafetyParameter DiagnosticOutputParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the stat ready output.
        /// </summary>
        public ISafetyParameter ReadyParameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionSs1"/> class.
        /// </summary>
        /// <param name="functionTemplate">The current function template.</param>
        /// <param name="functionNumber">The instance number.</param>
        public FunctionSs1(Setup.FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        /// <summary>
        /// Initialise the module.
        /// </summary>
        /// <param name="mainViewModel">The main view model reference.</param>
        internal override void Initialise(Setup.SetupMainViewModel mainViewModel)
        {
            // Runs before any parameter exists; IsEnabled and IsStoEnabled check for null, so
            // anything asked of them during this call reads as disabled.
            base.Initialise(mainViewModel);

            // Create all of the safety parameters.
            this.StoActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(StoActivate, this, true);
            this.SsActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SsActivate, this, true);
            this.AndActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(AndActivate, this, true);
            this.ControlSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(StoControlSelector, this, true);
            this.StoForceToSafeParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(StoForceToSafe, this, true);
            this.StoDiagnosticParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(StoDiagnostics, this, true);
            this.InputSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputSelector, this, true);
            this.ResetSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SResetSelector, this, true);
            this.StoppedParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SStopped, this, true);
            this.StopRequestParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SStopRequest, this, true);
            this.StopModeParameter = mainViewModel.ParameterFactory.GenerateEnumRadioParameter(SStopMode, this, null, true);
            this.StopDecelerationParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopDeceleration, this, true);
            this.StopDwellTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopDwellTime, this, true);
            this.StopTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopTime, this, true);
            this.ZeroToleranceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SZeroTolerance, this, true);
            this.SpeedControlToleranceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSpeedControlTolerance, this, true);
            this.ErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SErrorOutput, this, true);
            this.DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SDiagnosticOutput, this, true);
            this.ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SReady, this, true);
            this.AndInputAParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(AndInputA, this, true);
            this.AndInputBParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(AndInputB, this, true);
            this.AndOutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(AndOutput, this, true);

            // If the module is enabled activate it to complete its initialisation.
            if (this.IsEnabled)
            {
                // Called only after every parameter above is created, because Activate uses them
                // without null checks.
                this.Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Activate the module.
        /// </summary>
        /// <param name="mainViewModel">The main view model reference.</param>
        internal override void Activate(Setup.SetupMainViewModel mainViewModel)
        {
            // Each Activate adds these handlers once and Release removes them, so Activate must
            // not run twice without a Release between, or each change would reach the handler
            // twice.
            this.AndActivateParameter.ParameterValueChanged += this.AndActivateParameterParameterValueChanged;
            this.StopModeParameter.ParameterValueChanged += this.ReValidate;
            this.StopDecelerationParameter.ParameterValueChanged += this.ReValidate;

            // The link is made only when internally connected and the STO combination is not
            // already enabled. The control selector takes the stopped output's address, and each
            // side points at the other through InternalConnection, so both ends carry the link.
            if (this.IsInternallyConnectedSto && (!this.IsStoEnabled))
            {
                this.ControlSelectorParameter.Value = this.StoppedParameter.Address;
                this.ControlSelectorParameter.InternalConnection = this.StoppedParameter;
                this.StoppedParameter.InternalConnection = this.ControlSelectorParameter;
                this.ControlSelectorParameter.Context = this;
                this.StoForceToSafeParameter.Context = this;
                this.StoActivateParameter.Context = this;
            }

            this.SsActivateParameter.Context = this;
            this.StoppedParameter.Context = this;
            // Runs last, after the link and the contexts are set, so the base sees these
            // parameters already wired.
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Release the module.
        /// </summary>
        internal override void Release()
        {
            // Read before base.Release so the restore decision below uses the state on entry,
            // whatever base.Release does to these parameters.
            var stoIsEnabled = this.IsStoEnabled;
            base.Release();

            // Restore the input selector to default if not forced on due to STO combination.
            if (!stoIsEnabled)
            {
                this.ControlSelectorParameter.DefaultValue();
                this.ControlSelectorParameter.InternalConnection = null;
            }

            this.AndActivateParameter.ParameterValueChanged -= this.AndActivateParameterParameterValueChanged;
            this.StopModeParameter.ParameterValueChanged -= this.ReValidate;
            this.StopDecelerationParameter.ParameterValueChanged -= this.ReValidate;
        }

        /// <summary>
        /// Dispose of the module.
        /// </summary>
        public override void Dispose()
        {
            // Repeats the unsubscription done in Release, so a module disposed without being
            // released stops receiving value changes.
            this.AndActivateParameter.ParameterValueChanged -= this.AndActivateParameterParameterValueChanged;
            this.StopModeParameter.ParameterValueChanged -= this.ReValidate;
            this.StopDecelerationParameter.ParameterValueChanged -= this.ReValidate;
            base.Dispose();
        }

        /// <summary>
        /// Indicates if the module is enabled.
        /// </summary>
        protected override bool IsEnabled
        {
            get
            {
                var enabled = false;

                if (this.StoActivateParameter != null && this.SsActivateParameter != null)
                {
                    if (this.IsInternallyConnectedSto)
                    {
                        // When linked to STO, both activate bits must be set; otherwise the SS
                        // activate bit alone decides. Example: STO false and SS true gives false
                        // when internally connected and true when not.
                        enabled = this.StoActivateParameter.Value.AsBool && this.SsActivateParameter.Value.AsBool;
                    }
                    else if (this.SsActivateParameter.Value.AsBool)
                    {
                        enabled = true;
                    }
                }

                return enabled;
            }
        }

        /// <summary>
        /// Gets the activate parameters.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters
        {
            // The STO activate bit is listed only while this module drives the STO control
            // selector, that is when internally connected and the STO combination is not enabled.
            get
            {
                // Is the module configured as an internal STO connection.
                return this.IsInternallyConnectedSto ?
                           // Is the STO force to safe bit set.
                           (this.IsStoEnabled ?
                           // STO force to safe bit set so add the parameters without the sto activate bit.
                               new ISafetyParameter[] { this.SsActivateParameter } :
                               // STO force to safe bit clear so add the parameters that can affect the module when the force to safe bit state changes.
                               new ISafetyParameter[] { this.SsActivateParameter, this.StoActivateParameter })
                           // Module not internally connected to STO so have to add the parameters that require the full module reconfiguring.
                           : new ISafetyParameter[] { this.SsActivateParameter };
            }
        }

        /// <summary>
        /// Gets the activate parameters that must change together.
        /// </summary>
        protected override ISafetyParameter[] ActivateParametersInstanceCodes
        {
            get
            {
                // Only the SS activate bit, even in the case where ActivateParameters also lists
                // the STO activate bit.
                return new ISafetyParameter[] { this.SsActivateParameter };
            }
        }

        /// <summary>
        /// Gets the attribute parameters.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                return new ISafetyParameter[]
                    {
                        this.StopModeParameter,
                        this.StopDecelerationParameter,
                        this.StopDwellTimeParameter,
                        this.StopTimeParameter,
                        this.ZeroToleranceParameter,
                        this.SpeedControlToleranceParameter
                    };
            }
        }

        /// <summary>
        /// Gets the miscellaneous parameters.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            // The control selector is listed only in the same case in which Activate links it, so
            // it is offered for change only while this module holds that link.
            get
            {
                // Module is internally connected so does it have the force to safe bit set.
                return this.IsInternallyConnectedSto ?
                           // Is the STO force to safe bit set so remove the module control selector from the parameter list.
                           (this.IsStoEnabled ?
                               // Force to safe bit set so the control selector is not included.
                               new ISafetyParameter[] { this.ErrorOutputParameter, this.DiagnosticOutputParameter, this.ReadyParameter } :
                               // Force to safe bit not set so active the module control selector to allow this to be changed between safety function.
                               new ISafetyParameter[]
                                   {
                                       this.ErrorOutputParameter, this.DiagnosticOutputParameter, this.ReadyParameter, this.ControlSelectorParameter
                                   })
                           // Module is not internally connected so the module control selector is not included.
                           : new ISafetyParameter[] { this.ErrorOutputParameter, this.DiagnosticOutputParameter, this.ReadyParameter };
            }
        }

        /// <summary>
        /// Gets the input selector parameters.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                // Only the SS1 input and reset selectors; the STO control, force to safe and AND
                // input selectors are not exposed through this list.
                return new[] { this.InputSelectorParameter, this.ResetSelectorParameter };
            }
        }

        /// <summary>
        /// Gets the output selector parameters.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                // The AND output is not included, though it is created alongside these.
                return new[] { this.StoppedParameter, this.StopRequestParameter };
            }
        }

        /// <summary>
        /// Gets the output selector parameters requiring validation.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get
            {
                // Returns null rather than an empty array when internally connected, so callers
                // must accept null here.
                return this.IsInternallyConnectedSto ? null : new[] { this.StoppedParameter };
            }
        }

        /// <summary>
        /// Gets the output selector parameters that can connect.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersCanConnect
        {
            get
            {
                return new[] { this.StoppedParameter, this.StopRequestParameter };
            }
        }

        /// <summary>
        /// Gets the diagnostics parameters.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            // The AND block parameters appear only when the STO combination is enabled. The STO
            // control, force to safe and STO diagnostic parameters appear only when internally
            // connected. The ready output is in none of the three lists.
            get
            {
                // Module is internally connected so does it have the force to safe bit set.
                return this.IsInternallyConnectedSto ?
                           (this.IsStoEnabled ?
                           // Force to safe bit set so include the STO AND block parameters.
                               new ISafetyParameter[]
                                   {
                                       this.InputSelectorParameter, this.ResetSelectorParameter, this.AndInputAParameter,
                                       this.AndInputBParameter, this.AndOutputParameter, this.ControlSelectorParameter, this.StoForceToSafeParameter,
                                       this.StoppedParameter, this.StopRequestParameter, this.StopModeParameter, this.StopDecelerationParameter,
                                       this.StopDwellTimeParameter, this.StopTimeParameter, this.ZeroToleranceParameter,
                                       this.SpeedControlToleranceParameter, this.ErrorOutputParameter, this.DiagnosticOutputParameter, this.StoDiagnosticParameter
                                   } :
                               // Force to safe bit not set so remove the STO AND output parameters but leave the module control.
                               new ISafetyParameter[]
                                   {
                                       this.InputSelectorParameter, this.ResetSelectorParameter, this.StoppedParameter, this.StopRequestParameter,
                                       this.ControlSelectorParameter, this.StoForceToSafeParameter, this.StopModeParameter, this.StopDecelerationParameter,
                                       this.StopDwellTimeParameter, this.StopTimeParameter, this.ZeroToleranceParameter, this.SpeedControlToleranceParameter,
                                       this.ErrorOutputParameter, this.DiagnosticOutputParameter, this.StoDiagnosticParameter
                                   })
                           // Module is not internally connected so have not to include the module control selector in the unchanging parameter list.
                           : new ISafetyParameter[]
                                 {
                                     this.InputSelectorParameter, this.ResetSelectorParameter, this.StoppedParameter, this.StopRequestParameter,
                                     this.StopModeParameter, this.StopDecelerationParameter, this.StopDwellTimeParameter, this.StopTimeParameter, this.ZeroToleranceParameter,
                                     this.SpeedControlToleranceParameter, this.ErrorOutputParameter, this.DiagnosticOutputParameter
                                 };
            }
        }

        /// <summary>
        /// Validation of the attribute parameter values.
        /// </summary>
        /// <returns>True if the parameter values are valid.</returns>
        protected override bool AttributeValidation()
        {
            // Only the stop mode and deceleration pair is checked here; dwell time, stop time and
            // the tolerances are not part of this validation.
            return this.ValidateAccelerationValid(this.StopModeParameter, this.StopDecelerationParameter, 0);
        }

        /// <summary>
        /// Re-validate if initialised.
        /// </summary>
        private void ReValidate(object sender, Virgo.Views.Options.OptionViewCommon.Events.ParameterValueChangedEventArgs e)
        {
            // Stop mode and deceleration are the values AttributeValidation checks, so their
            // changes re-run validation, but nothing is raised before initialisation.
            if (!this.IsInitialised)
            {
                return;
            }

            this.RaiseFunctionVmValidate();
        }

        /// <summary>
        /// Called when the and activate parameter is changed.
        /// </summary>
        private void AndActivateParameterParameterValueChanged(object sender, Virgo.Views.Options.OptionViewCommon.Events.ParameterValueChangedEventArgs e)
        {
            // Ignored before initialisation and while the STO combination is enabled. Otherwise
            // the control selector is linked to the stopped output as in Activate.
            if (!this.IsInitialised || this.IsStoEnabled)
            {
                return;
            }

            this.ControlSelectorParameter.Context = this;
            this.StoActivateParameter.Context = this;
            this.StoDiagnosticParameter.Context = this;
            this.StoForceToSafeParameter.Context = this;
            this.ControlSelectorParameter.Value = this.StoppedParameter.Address;
            this.ControlSelectorParameter.InternalConnection = this.StoppedParameter;
            this.StoppedParameter.InternalConnection = this.ControlSelectorParameter;
            // Force to safe goes back to its default each time a change of the AND activate bit
            // leaves the STO combination not enabled.
            this.StoForceToSafeParameter.DefaultValue();
        }

        #region STO specific

        /// <summary>
        /// Indicates if the STO parameters are valid.
        /// </summary>
        public bool IsStoEnabled
        {
            get
            {
                var enabled = false;

                // Any of the three still null, as before Initialise has created them, reads as not
                // enabled rather than throwing.
                if (this.StoActivateParameter != null && this.SsActivateParameter != null && this.AndActivateParameter != null)
                {
                    if (this.StoActivateParameter.Value.AsBool)
                    {
                        // Equality, not "both true": with STO activate set, SS activate and AND
                        // activate both false also counts as enabled. Example: STO true, SS false,
                        // AND false gives true; STO true, SS true, AND false gives false.
                        if (this.SsActivateParameter.Value.AsBool == this.AndActivateParameter.Value.AsBool)
                        {
                            enabled = true;
                        }
                    }
                }

                return enabled;
            }
        }
        #endregion
    }
}
