/*
 * Defines three setup-function view-models that build on FunctionBase. Each creates its safety
 * parameters from the main view-model's ParameterFactory in Initialise, then calls Activate only
 * when IsEnabled is true. FunctionSeqv and FunctionSs1Ext override Activate to subscribe to
 * parameter value-change events, and their Release and Dispose remove the same handlers before
 * calling the base. The base class reads each parameter group through the overridden array
 * properties. AttributeValidation adds warnings and returns false on reset or alarm conflicts;
 * FunctionSs0Ext returns false unconditionally.
 */
#region Using Directives

using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using System;

#endregion Using Directives

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// The discrepancy about the output of both safe input networks Chb<zzzz> and Chb<zzzz> 
    /// is used to diagnose the safety relevant input channels of peripheral equipment.
    /// </summary>
    public class FunctionSeqv : FunctionBase
    {
        /// <summary>
        /// Prefix that NameBuilder combines with the instance Number and one of the suffixes below,
        /// so each numbered instance of this function asks the factory for its own set of parameter
        /// names.
        /// </summary>
        private const string SEqv = "Seqv";

        /// <summary>
        /// These suffixes are used only as the last NameBuilder argument in Initialise; changing
        /// one changes the name passed to the factory for that parameter.
        /// </summary>
        private const string SInputA = "ChaInSource";
        private const string SInputB = "ChbInSource";
        private const string SOutput = "Out";

        private const string SReset = "ResetInSource";

        private const string SDiscrepancyMonitoringTime = "DiscrepancyMonitoringTime";
        private const string SAutoReset = "AutoReset";

        private const string SActivate = "Activate";

        private const string SError = "ErrorOut";
        private const string SDiagnostics = "DiagnosticOut";
        private const string SReady = "ReadyOut";

        #region Properties

        /// <summary>
        /// The single entry returned by ActivateParameters.
        /// </summary>
        public ISafetyParameter ActivateParameter { get; private set; }

        // Inputs:
        public InputSelectorParameter InputSelectorAParameter { get; private set; }

        /// <summary>
        /// Second channel input, created with the same factory call as channel A but a different
        /// suffix.
        /// </summary>
        public InputSelectorParameter InputSelectorBParameter { get; private set; }

        // Reset Inputs:
        public InputSelectorParameter ResetSourceParameter { get; private set; }

        // Outputs:
        public OutputSelectorParameter OutputParameter { get; private set; }

        // Attributes:
        public ISafetyParameter AutoResetParameter { get; private set; }

        /// <summary>
        /// Forms the attribute group together with AutoResetParameter.
        /// </summary>
        public ISafetyParameter DiscrepancyMonitoringTimeParameter { get; private set; }

        // Miscellaneous:
        public ISafetyParameter ErrorParameter { get; private set; }

        public ISafetyParameter DiagnosticsParameter { get; private set; }

        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Only forwards to the base; every parameter property stays null until Initialise runs, so
        /// the array overrides return null entries before then.
        /// </summary>
        public FunctionSeqv(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        #endregion Constructors

        /// <summary>
        /// Object initialisation.
        /// </summary>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // Base initialisation runs before any parameter here is created, so these properties
            // are still null while it runs.
            base.Initialise(mainViewModel);

            // Inputs:
            InputSelectorAParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SEqv, Number, SInputA), this, true);
            // Every factory call in this method passes this as the owner and true as the last
            // argument.
            InputSelectorBParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SEqv, Number, SInputB), this, true);

            // Reset inputs:
            ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SEqv, Number, SReset), this, true);

            // Outputs
            OutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(SEqv, Number, SOutput), this, true);

            // Attributes:
            AutoResetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SEqv, Number, SAutoReset), this, true);
            // The discrepancy monitoring time is a plain safety parameter; its value is not read
            // anywhere in this class.
            DiscrepancyMonitoringTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SEqv, Number, SDiscrepancyMonitoringTime), this, true);

            // Activate:
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SEqv, Number, SActivate), this, true);

            // Miscellaneous:
            ErrorParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SEqv, Number, SError), this, true);
            // The diagnostics output is the only parameter here created with
            // GenerateDiagnosticParameter instead of GenerateSafetyParameter.
            DiagnosticsParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(NameBuilder(SEqv, Number, SDiagnostics), this, true);
            // Ready is created last; it is in the miscellaneous group but not in
            // DiagnosticsParameters.
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SEqv, Number, SReady), this, true);

            // Activation happens here only if the function is enabled at start; otherwise
            // Initialise leaves the value-change handlers unsubscribed.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Start up function ViewModel.
        /// </summary>
        /// <param name="mainViewModel">Main view-model.</param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            //Performing HasBooleanMnemonics to the AutoReset parameter to avoid datatype related
            //error while selecting function reset as auto reset.
            AutoResetParameter.HasBooleanMnemonics = true;
            // Both handlers re-run validation when the reset source or auto-reset value changes;
            // they are paired with the removals in Release and Dispose.
            ResetSourceParameter.ParameterValueChanged += OnResetSourceParameterValueChanged;
            AutoResetParameter.ParameterValueChanged += OnAutoResetParameterValueChanged;

            // Base activation runs after the handlers are attached, so any value change raised
            // during it already reaches them.
            base.Activate(mainViewModel);
        }

        #region Overrides of ViewModelBase

        /// <summary>
        /// Removing a delegate that is not subscribed is a no-op in C#, so Release followed by
        /// Dispose, or Release without a prior Activate, is harmless for the event removal once
        /// Initialise has created the parameters.
        /// </summary>
        internal override void Release()
        {
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            AutoResetParameter.ParameterValueChanged -= OnAutoResetParameterValueChanged;

            // Handlers are detached before the base release, so these handlers cannot trigger
            // validation while the base tears down.
            base.Release();
        }

        /// <summary>
        /// Repeats the removals of Release so a disposed instance stops reacting to parameter
        /// changes even if Release was never called.
        /// </summary>
        public override void Dispose()
        {
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            AutoResetParameter.ParameterValueChanged -= OnAutoResetParameterValueChanged;

            // Base disposal comes last, after this class has detached its own handlers.
            base.Dispose();
        }

        #endregion

        /// <summary>
        /// Returns true unless a reset-source conflict is found, and each conflict adds one
        /// warning. Example: ResetSource 0.1m with AutoReset false adds
        /// ResetWarning_ResetDisabledAutoResetOff and returns false; 0.1m with AutoReset true
        /// returns true; any value other than 0.1m or 0.2m skips both checks.
        /// </summary>
        protected override bool AttributeValidation()
        {
            bool functionOk = true;
            // Decimal equality ignores trailing zeros, so a stored 0.10m also matches here.
            if (ResetSourceParameter.Value == 0.1m)
            {
                //if AutoReset is set to zero, Error message should appear when ResetInput parameter value is set to 0.1
                if (!IsAutoReset)
                {
                    AddWarning(string.Format(Strings.SR.ResetWarning_ResetDisabledAutoResetOff));
                    functionOk = false;
                }
            }
            else if (ResetSourceParameter.Value == 0.2m)
            {
                // The nested null checks mean a missing main view-model, system setup or system
                // reset selector skips the system-reset check and leaves functionOk true.
                if (_mainViewModel != null)
                {
                    if (_mainViewModel.SystemSetup != null)
                    {
                        if (_mainViewModel.SystemSetup.SystemResetSelectorParameter != null)
                        {
                            //if function reset is 0.2 and SystemReset is 0.1, 
                            //warning meessage should be raised.
                            if (_mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == 0.1m)
                            {
                                // Example: function reset 0.2m and system reset selector 0.1m adds
                                // this warning and makes the method return false.
                                AddWarning(string.Format(Strings.SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                                functionOk = false;
                            }
                        }
                    }
                }
            }
            return functionOk;
        }

        #region Properties

        /// <summary>
        /// Each of these properties builds a new array on every read, holding whatever the backing
        /// properties contain at that moment, which is null before Initialise.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters => new ISafetyParameter[] { ActivateParameter };

        /// <summary>
        /// The reset source is returned together with the two channel inputs.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters => new InputSelectorParameter[] { InputSelectorAParameter, InputSelectorBParameter, ResetSourceParameter };

        /// <summary>
        /// The single output selector of this function.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters => new OutputSelectorParameter[] { OutputParameter };

        /// <summary>
        /// AutoReset and DiscrepancyMonitoringTime form the attribute group.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters => new ISafetyParameter[] { AutoResetParameter, DiscrepancyMonitoringTimeParameter };

        /// <summary>
        /// ReadyParameter is listed here, but DiagnosticsParameters below leaves out Ready,
        /// ResetSource and Activate.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters => new ISafetyParameter[] { ErrorParameter, DiagnosticsParameter, ReadyParameter };

        /// <summary>
        /// Sets the Diagnostic parameters
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters => new ISafetyParameter[]
        { InputSelectorAParameter, InputSelectorBParameter, OutputParameter, AutoResetParameter,                                                                                DiscrepancyMonitoringTimeParameter, ErrorParameter, DiagnosticsParameter, };

        /// <summary>
        /// AutoReset is the only entry in this group.
        /// </summary>
        protected override ISafetyParameter[] ResetOnStartupOrAutoParameters => new ISafetyParameter[] { AutoResetParameter };

        /// <summary>
        /// Gets a value indicating whether Auto reset is on.
        /// </summary>
        public bool IsAutoReset => this.AutoResetParameter.Value.AsBool;

        #endregion

        #region EventHandlers

        /// <summary>
        /// Re-runs validation whenever the reset source changes, because the outcome of
        /// AttributeValidation depends on its value.
        /// </summary>
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            ValidateActiveFunctions();
        }

        /// <summary>
        /// Notifies bindings of IsAutoReset first, since it is computed from AutoResetParameter
        /// with no backing field, then re-validates because the 0.1m reset check reads IsAutoReset.
        /// </summary>
        private void OnAutoResetParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            RaisePropertyChanged(() => IsAutoReset);
            ValidateActiveFunctions();
        }

        #endregion

        #region Fields

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        #endregion
    }
    /// <summary>
    /// Has a single activation parameter and no inputs, outputs, attributes or diagnostics; its
    /// validation always fails with one warning.
    /// </summary>
    public class FunctionSs0Ext : FunctionBase
    {
        /// <summary>
        /// The only parameter of this function; it is returned by ActivateParameters.
        /// </summary>
        private ISafetyParameter StoActivateParameter { get; set; }

        #region Constants

        private const string StoActivate = "StoActivate";

        #endregion

        /// <summary>
        /// Only forwards to the base; StoActivateParameter stays null until Initialise.
        /// </summary>
        public FunctionSs0Ext(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        /// <summary>
        /// Object initialisation.
        /// </summary>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // Base initialisation runs before StoActivateParameter is created.
            base.Initialise(mainViewModel);

            // The name is passed as is, not combined with Number through NameBuilder, so every
            // instance asks the factory for the same parameter name.
            StoActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(StoActivate, this, true);
            // Activate is not overridden here, so this calls the base Activate directly, and no
            // handlers need removing in Release or Dispose.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }
        #region Properties

#pragma warning disable CRR1001 // UseIReadOnly[XXX]CollectionWhereValidCovariantTypeCanBeUsed  // read-only query with expressions not compatible with IList
        /// <summary>
        /// Returns the parameters that will activate the function.
        /// If any of the parameters returns zero then the function is disabled.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters => new[] { StoActivateParameter };

        /// <summary>
        /// Gets the activate parameters instance codes.
        /// </summary>
        protected override ISafetyParameter[] ActivateParametersInstanceCodes => null;

        /// <summary>
        /// Gets the list of attribute parameters that the function has.
        /// </summary>
        /// <value>
        /// The list of attribute parameters that the function has.
        /// </value>
        protected override ISafetyParameter[] AttributeParameters => null;

        /// <summary>
        /// Gets the list of miscellaneous parameters that the function has.
        /// </summary>
        /// <value>
        /// The list of miscellaneous parameters that the function has.
        /// </value>
        protected override ISafetyParameter[] MiscellaneousParameters => null;

        /// <summary>
        /// Every group except ActivateParameters returns null rather than an empty array for this
        /// function.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters => null;

        public override OutputSelectorParameter[] OutputSelectorParameters => null;

        protected override ISafetyParameter[] DiagnosticsParameters => null;
#pragma warning restore CRR1001 // UseIReadOnly[XXX]CollectionWhereValidCovariantTypeCanBeUsed

        /// <summary>
        /// Validates the Ss0Ext function by adding the warning that no internal STO is available.
        /// </summary>
        /// <returns>Always False</returns>
        protected override bool AttributeValidation()
        {
            // Adds WarningMessage_NoInternalSTO and returns false whatever any parameter value is,
            // so this validation never passes.
            this.AddWarning(string.Format(Strings.SR.WarningMessage_NoInternalSTO));
            return false;
        }
        #endregion
        #region Fields

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        #endregion
    }

    /// <summary>
    /// Uses fixed parameter names that are not combined with Number. Its enabled state comes from
    /// SsActivateParameter, and the optional MSF alarm parameter may be absent.
    /// </summary>
    public class FunctionSs1Ext : FunctionBase
    {
        #region Constants

        /// <summary>
        /// Unlike FunctionSeqv, these constants are complete parameter names passed straight to the
        /// factory.
        /// </summary>
        private const string SInputSelector = "Ss2InSource";
        private const string SStopped = "Ss2DemandOut";
        private const string SResetSelector = "Ss2ResetInSource";
        private const string SStopRequest = "Ss2StopRequest";
        private const string SStopMode = "Ss2StopMode";
        private const string SStopDeceleration = "Ss2StopDeceleration";
        private const string SStopDwellTime = "Ss2StopDwellTime";
        private const string SStopTime = "Ss2StopTime";
        private const string SZeroTolerance = "Ss2ZeroSpeedTolerance";
        private const string SSpeedControlTolerance = "Ss2SpeedControlTolerance";
        private const string SErrorOutput = "Ss2ErrorOut";
        private const string SDiagnosticOutput = "Ss2DiagnosticOut";
        private const string SsActivate = "Ss2Activate";
        private const string SReady = "Ss2ReadyOut";
        private const string SGenerateMsfAlarms = "Ss2GenerateMsfAlarms";

        #endregion Constants

        #region Properties

        /// <summary>
        /// Private; it backs IsEnabled, ActivateParameters and ActivateParametersInstanceCodes.
        /// </summary>
        private ISafetyParameter SsActivateParameter { get; set; }

        // Inputs
        public InputSelectorParameter InputSelectorParameter { get; private set; }

        // Outputs
        public OutputSelectorParameter StoppedParameter { get; private set; }

        /// <summary>
        /// Listed in OutputSelectorParameters and OutputSelectorParametersCanConnect, but not in
        /// OutputSelectorParametersRequiringValidation.
        /// </summary>
        public OutputSelectorParameter StopRequestParameter { get; private set; }

        // Attributes
        public ISafetyParameter StopModeParameter { get; private set; }

        public ISafetyParameter SpeedControlToleranceParameter { get; private set; }

        public ISafetyParameter StopDecelerationParameter { get; private set; }

        public ISafetyParameter StopDwellTimeParameter { get; private set; }

        public ISafetyParameter StopTimeParameter { get; private set; }

        public ISafetyParameter ZeroToleranceParameter { get; private set; }

        // Reset Inputs:
        public InputSelectorParameter ResetSourceParameter { get; private set; }

        /// <summary>
        /// May be null after Initialise; IsAlarmVisible tests this and guards the boolean-mnemonic
        /// setting, the event wiring and IsAlarmEnabled.
        /// </summary>
        public ISafetyParameter GenerateMsfAlarmsParameter { get; private set; }

        // Miscellaneous
        public ISafetyParameter ErrorOutputParameter { get; private set; }

        public ISafetyParameter DiagnosticOutputParameter { get; private set; }

        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion Properties

        #region Constructors

        public FunctionSs1Ext(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        #endregion Constructors

        /// <summary>
        /// Object initialisation.
        /// </summary>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);

            // Created first among this class's parameters so IsEnabled, which reads it, has a
            // value by the check at the end of this method.
            SsActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SsActivate,
                this, true);

            // Inputs:
            InputSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputSelector, this, true);
            // The reset selector also goes into InputSelectorParameters and DiagnosticsParameters.
            ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SResetSelector, this,
                                                                                                true);

            // Outputs:
            StoppedParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SStopped, this, true);
            StopRequestParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SStopRequest, this, true);

            // Attributes:
            StopModeParameter = mainViewModel.ParameterFactory.GenerateEnumRadioParameter(SStopMode, this, null, true);
            // Unlike StopMode just above, which is an enum radio parameter with a null third
            // argument, the remaining stop attributes are plain safety parameters.
            StopDecelerationParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopDeceleration, this, true);
            StopDwellTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopDwellTime, this, true);
            StopTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopTime, this, true);
            ZeroToleranceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SZeroTolerance, this,
                                                                                            true);
            SpeedControlToleranceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSpeedControlTolerance, this, true);

            // Miscellaneous:
            ErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SErrorOutput, this, true);
            DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SDiagnosticOutput, this, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SReady,
                                                                                    this, true);
            // The result is tested for null right after, so a missing alarm parameter leaves the
            // function without alarm wiring instead of failing here.
            GenerateMsfAlarmsParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SGenerateMsfAlarms, this, true);

            if (IsAlarmVisible)
            {
                // Boolean mnemonics are set only when the alarm parameter exists.
                GenerateMsfAlarmsParameter.HasBooleanMnemonics = true;
            }

            // Uses the IsEnabled override below, which is true only when SsActivateParameter
            // exists and its value is true.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Start up function ViewModel.
        /// </summary>
        /// <param name="mainViewModel">Main view-model.</param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // Reset-source changes re-validate through ValidateActiveFunctions, while stop mode
            // and deceleration changes go through ReValidate, which raises
            // RaiseFunctionVmValidate.
            ResetSourceParameter.ParameterValueChanged += OnResetSourceParameterValueChanged;
            StopModeParameter.ParameterValueChanged += ReValidate;
            StopDecelerationParameter.ParameterValueChanged += ReValidate;
            // The alarm handler is attached only when the parameter exists; Release and Dispose
            // test the same condition, so attaching and removal stay paired.
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged += GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Activate(mainViewModel);
        }

        /// <summary>
        /// The IsEnabled function activation status is determined by Ss2Activate Safety Paramenter
        /// If Ss2Activate Parameter is off, the function is DisAbled.
        /// </summary>
        protected override bool IsEnabled
        {
            // Reads before Initialise has created SsActivateParameter return false instead of
            // throwing.
            get
            {
                var isEnabled = false;
                if (SsActivateParameter != null)
                {
                    if (this.SsActivateParameter.Value.AsBool)
                    {
                        isEnabled = true;
                    }
                }
                return isEnabled;
            }
        }
        #region Overrides of ViewModelBase

        /// <summary>
        /// Removes exactly the handlers Activate adds, under the same IsAlarmVisible condition;
        /// removing an unsubscribed delegate is a no-op.
        /// </summary>
        internal override void Release()
        {
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            StopModeParameter.ParameterValueChanged -= ReValidate;
            StopDecelerationParameter.ParameterValueChanged -= ReValidate;
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Release();
        }

        /// <summary>
        /// Same removals as Release, so disposal alone also detaches every handler.
        /// </summary>
        public override void Dispose()
        {
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            StopModeParameter.ParameterValueChanged -= ReValidate;
            StopDecelerationParameter.ParameterValueChanged -= ReValidate;
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Dispose();
        }

        #endregion

        /// <summary>
        /// Example: ResetSource 0.2m with the system reset selector at 0.1m adds one warning and
        /// sets functionOk false. Unlike FunctionSeqv, a reset source of 0.1m is not checked here.
        /// </summary>
        protected override bool AttributeValidation()
        {
            var functionOk = true;
            if (ResetSourceParameter.Value == 0.2m)
            {
                if (_mainViewModel != null)
                {
                    if (_mainViewModel.SystemSetup != null)
                    {
                        if (_mainViewModel.SystemSetup.SystemResetSelectorParameter != null)
                        {
                            //if function reset is 0.2 and SystemReset is 0.1, 
                            //warning meessage should be raised.
                            if (this._mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == 0.1m)
                            {
                                this.AddWarning(string.Format(Strings.SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                                functionOk = false;
                            }
                        }
                    }
                }
            }

            // The MSF-alarm call sits left of the && so it always runs and adds its messages even
            // when the reset check already failed; putting functionOk first would short-circuit
            // and skip it.
            functionOk = this.AddMessageForGenerateMsfAlarms(this.GenerateMsfAlarmsParameter, false) && functionOk;

            return functionOk;
        }

        /// <summary>
        /// Fixed true for this function.
        /// </summary>
        internal override bool IsAlarmSensitive => true;
        #region Properties

#pragma warning disable CRR1001 // UseIReadOnly[XXX]CollectionWhereValidCovariantTypeCanBeUsed  // read-only query with expressions not compatible with IList
        /// <summary>
        /// Gets the list of parameters that need to be activated for the function
        /// to be enabled.
        /// </summary>
        /// <value>
        /// The list of parameters that need to be activated for the function
        /// to be enabled.
        /// </value>
        protected override ISafetyParameter[] ActivateParameters => new[] { SsActivateParameter };

        /// <summary>
        /// Gets the list of parameters that need to be reset
        /// if the function instance changes.
        /// </summary>
        /// <value>
        /// The list of parameters that need to be reset
        /// if the function instance changes.
        /// </value>
        protected override ISafetyParameter[] ActivateParametersInstanceCodes => new[] { SsActivateParameter };

        /// <summary>
        /// Gets the list of attribute parameters that the function has.
        /// </summary>
        /// <value>
        /// The list of attribute parameters that the function has.
        /// </value>
        protected override ISafetyParameter[] AttributeParameters => new ISafetyParameter[]
        {
            StopModeParameter, StopDecelerationParameter, StopDwellTimeParameter, StopTimeParameter,
            ZeroToleranceParameter, SpeedControlToleranceParameter, GenerateMsfAlarmsParameter
        };

        /// <summary>
        /// Gets the list of miscellaneous parameters that the function has.
        /// </summary>
        /// <value>
        /// The list of miscellaneous parameters that the function has.
        /// </value>
        protected override ISafetyParameter[] MiscellaneousParameters => new ISafetyParameter[]
        {
            ErrorOutputParameter,
            DiagnosticOutputParameter,
            ReadyParameter
        };

        /// <summary>
        /// The reset selector is returned alongside the main input selector.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters => new[] { InputSelectorParameter, ResetSourceParameter };

        /// <summary>
        /// Both outputs are returned here and in OutputSelectorParametersCanConnect.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters => new[] { StoppedParameter, this.StopRequestParameter };

        /// <summary>
        /// Only StoppedParameter is returned here, although both outputs can connect.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation => new[] { StoppedParameter };

        protected override OutputSelectorParameter[] OutputSelectorParametersCanConnect => new[] { StoppedParameter, this.StopRequestParameter };

        /// <summary>
        /// Gets the list of diagnostic parameters that the function has.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters => new ISafetyParameter[]
        {
            InputSelectorParameter, ResetSourceParameter, StoppedParameter, StopRequestParameter, StopModeParameter,
            StopDecelerationParameter, StopDwellTimeParameter, StopTimeParameter, ZeroToleranceParameter, SpeedControlToleranceParameter, GenerateMsfAlarmsParameter, ErrorOutputParameter, DiagnosticOutputParameter
        };

        /// <summary>
        /// True exactly when the factory returned an alarm parameter in Initialise, and false
        /// before Initialise.
        /// </summary>
        public bool IsAlarmVisible => this.GenerateMsfAlarmsParameter != null;

        /// <summary>
        /// The short-circuit &amp;&amp; reads the parameter value only when it exists, so this
        /// returns false instead of throwing when there is no alarm parameter.
        /// </summary>
        public bool IsAlarmEnabled => this.IsAlarmVisible && GenerateMsfAlarmsParameter.Value.AsBool;
#pragma warning restore CRR1001 // UseIReadOnly[XXX]CollectionWhereValidCovariantTypeCanBeUsed

        #endregion

        #region EventHandlers

        /// <summary>
        /// Re-runs validation because AttributeValidation compares the reset source with 0.2m.
        /// </summary>
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            ValidateActiveFunctions();
        }

        /// <summary>
        /// Validate when StopMode changes between Fixed Decel and Limited Dwell Time because monitoring
        /// does not need to be checked.
        /// similarly if StopDeceleartion set to No Limit, it may result in generating an error on SS2/3/4
        /// if to SS1 you cannot see the deceleration value fixed time monitoring should be avaliable.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ParameterValueChangedEventArgs"/> instance containing the event data.</param>
        private void ReValidate(object sender, ParameterValueChangedEventArgs e)
        {
            // Value changes that arrive while IsInitialised is false do not raise validation.
            if (this.IsInitialised)
            {
                RaiseFunctionVmValidate();
            }
        }

        private void GenerateMsfAlarmsParameter_ValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Notifies bindings of IsAlarmEnabled, which is computed from the alarm value, then
            // re-validates because AttributeValidation passes this parameter to
            // AddMessageForGenerateMsfAlarms.
            RaisePropertyChanged(() => IsAlarmEnabled);
            ValidateActiveFunctions();
        }
        #endregion

        #region Fields

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        #endregion
    }
}
