/*
 * Defines a setup function with two input selectors (limit command and reset source), two output
 * selectors, and scalar parameters for acceleration limit, monitored quadrant, alarm generation,
 * error, diagnostic and ready, each named from Sla, this function's Number and a suffix.
 * Initialise creates them through the factory and, if the function is enabled, calls Activate,
 * which subscribes change handlers that Release and Dispose remove again. The alarm handler is
 * attached only when GenerateMsfAlarmsParameter exists. A change to the reset source or to the
 * alarm flag revalidates the active functions, while a change to the acceleration limit
 * revalidates this function once it is initialised.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    using System;
    using FenveZa.Parameters.Values;
    using FenveZa.Virgo.Views.Options.OptionViewCommon;
    using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
    using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
    using NLog;
    using Strings;
    using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

    public class FunctionSla : FunctionBase
    {
        #region Variables

        /// <summary>
        /// Prefix for every parameter name; all names here also include Number, so instances with
        /// different numbers get separate parameters.
        /// </summary>
        private const string Sla = "Sla";

        private const string SActivate = "Activate";

        private const string SLimitCommand = "LimitCommandInSource";

        private const string SOutput = "Out";

        private const string SSafetyActive = "SafetyActiveOut";

        private const string SReset = "ResetInSource";

        private const string SAccelerationLimit = "AccelerationLimit";

        private const string SMonitoredQuadrant = "MonitoredQuadrant";

        private const string SError = "ErrorOut";

        private const string SDiagnostic = "DiagnosticOut";

        private const string SReady = "ReadyOut";

        private const string SGenerateMsfAlarms = "GenerateMsfAlarms";

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Properties

        public ISafetyParameter ActivateParameter { get; private set; }

        public InputSelectorParameter SlaLimitCommandSelectorParameter { get; private set; }

        public InputSelectorParameter ResetSourceParameter { get; private set; }

        public OutputSelectorParameter SlaOutputParameter { get; private set; }

        public OutputSelectorParameter SlaSafetyActiveParameter { get; private set; }

        public ISafetyParameter SlaAccelerationLimitParameter { get; private set; }

        public ISafetyParameter SlaMonitoredQuadrantParameter { get; private set; }

        public ISafetyParameter GenerateMsfAlarmsParameter { get; private set; }

        public ISafetyParameter ErrorOutputParameter { get; private set; }

        public ISafetyParameter DiagnosticOutputParameter { get; private set; }

        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion

        /// <summary>
        /// FunctionSla constructor.
        /// </summary>
        /// <param name="functionTemplate"></param>
        /// <param name="functionNumber"></param>
        public FunctionSla(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        { }

        /// <summary>
        /// Initialise this function.
        /// </summary>
        /// <param name="mainViewModel"></param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);

            // Every name is built from (Sla, Number, suffix); for function 2 the activate name
            // comes from (Sla, 2, Activate).
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sla, Number, SActivate), this, true);

            SlaLimitCommandSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(Sla, Number, SLimitCommand), this, true);
            ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(Sla, Number, SReset), this, true);

            SlaOutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sla, Number, SOutput), this, true);

            SlaSafetyActiveParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sla, Number, SSafetyActive), this, true);

            SlaAccelerationLimitParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sla, Number, SAccelerationLimit), this, true);

            SlaMonitoredQuadrantParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sla, Number, SMonitoredQuadrant), this, true);

            ErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sla, Number, SError), this, true);

            // The diagnostic output comes from GenerateDiagnosticParameter, unlike the other
            // scalar parameters, which come from GenerateSafetyParameter.
            DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(NameBuilder(Sla, Number, SDiagnostic), this, true);

            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sla, Number, SReady), this, true);

            GenerateMsfAlarmsParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sla, Number, SGenerateMsfAlarms), this, true);
            
            // IsAlarmVisible is true only if the factory returned a non-null alarm parameter, so
            // mnemonics are set only on an existing object.
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.HasBooleanMnemonics = true;
            }

            // Activate runs after every parameter exists, because it subscribes to their change
            // events.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Activate the function
        /// </summary>
        /// <param name="mainViewModel"></param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // These subscriptions are paired with the removals in Release and Dispose. If Activate
            // ran twice without a Release in between, each handler would be attached twice and
            // would fire twice.
            ResetSourceParameter.ParameterValueChanged += OnResetSourceParameterValueChanged;
            SlaAccelerationLimitParameter.ParameterValueChanged += this.ReValidate;
            // The alarm parameter can be null, so its handler is attached only when the parameter
            // exists.
            if (this.IsAlarmVisible)
            {
                this.GenerateMsfAlarmsParameter.ParameterValueChanged += this.GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Release the function
        /// </summary>
        internal override void Release()
        {
            // Detaches the same handlers that Activate attached, under the same alarm condition,
            // before the base release.
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            SlaAccelerationLimitParameter.ParameterValueChanged -= this.ReValidate;
            if (this.IsAlarmVisible)
            {
                this.GenerateMsfAlarmsParameter.ParameterValueChanged -= this.GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Release();
        }

        /// <summary>
        /// Dispose of the function
        /// </summary>
        public override void Dispose()
        {
            // Dispose repeats the detachment done in Release, so a disposed function stops
            // reacting to changes in these parameters.
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            this.SlaAccelerationLimitParameter.ParameterValueChanged -= this.ReValidate;
            if (this.IsAlarmVisible)
            {
                this.GenerateMsfAlarmsParameter.ParameterValueChanged -= this.GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Dispose();
        }

        /// <summary>
        /// Function-specific validation
        /// </summary>
        /// <returns></returns>
        protected override bool AttributeValidation()
        {
            var result = true;

            // Fails with a warning only when the reset source value is 0.002 and the system reset
            // selector value is 0.001. A null main view model, system setup or selector anywhere
            // along the chain skips the check, because && stops evaluating at the first false.
            if(ResetSourceParameter.Value == (PValue)0.002m
                &&
                _mainViewModel != null
                &&
                _mainViewModel.SystemSetup != null
                &&
                _mainViewModel.SystemSetup.SystemResetSelectorParameter != null
                &&
                _mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == (PValue)0.001m)
            {
                AddWarning(String.Format(SR.WarningMessage_DisabledSystemResetIsFunctionReset));

                result = false;
            }

            // The chain check is evaluated before && result, so it always runs and can add its own
            // warning even when the reset check has already failed. If the reset check failed and
            // the chain check passes, the result stays false.
            result = this.CheckChainForGenerateMsfAlarms(this.GenerateMsfAlarmsParameter) && result;


            return result;
        }

        #region Base Function Queued Parameters

        /// <summary>
        /// Lazy load paramters
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                // Single-element array holding ActivateParameter.
                return new[]
                {
                    ActivateParameter
                };
            }
        }

        /// <summary>
        /// Lazy load paramters
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                // Attribute group made of the acceleration limit, the monitored quadrant and the
                // alarm flag; the alarm entry is null when the factory returned no alarm
                // parameter.
                return new[]
                {
                    SlaAccelerationLimitParameter,
                    SlaMonitoredQuadrantParameter,
                    GenerateMsfAlarmsParameter
                };
            }
        }
        /// <summary>
        /// Lazy load paramters
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                // Miscellaneous outputs: error, diagnostic and ready.
                return new[]
                {
                    ErrorOutputParameter,
                    DiagnosticOutputParameter,
                    ReadyParameter
                };
            }
        }

        #endregion

        #region InputSelectorParameters - BaseFunction SetParameters Override

        /// <summary>
        /// Lazy load paramters
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                // The limit command comes first and the reset source second.
                return new[] { SlaLimitCommandSelectorParameter, ResetSourceParameter };
            }
        }

        #endregion

        #region OutputSelectorParameters - BaseFunction SetParameters Override

        /// <summary>
        /// Lazy load paramters
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                // The main output comes first, then the safety-active output.
                return new[] { SlaOutputParameter, SlaSafetyActiveParameter };
            }
        }

        /// <summary>
        /// Lazy load paramters
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get
            {
                // Only the main output is listed as requiring validation; the safety-active output
                // is not.
                return new[] { SlaOutputParameter };
            }
        }

        /// <summary>
        /// Lazy load paramters
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // Diagnostics include every parameter except the activate and ready ones.
                return new ISafetyParameter[]
                {
                    SlaLimitCommandSelectorParameter,
                    ResetSourceParameter,
                    SlaOutputParameter,
                    SlaSafetyActiveParameter,
                    SlaAccelerationLimitParameter,
                    SlaMonitoredQuadrantParameter,
                    GenerateMsfAlarmsParameter,
                    // Miscellaneous parameters
                    ErrorOutputParameter,
                    DiagnosticOutputParameter
                };
            }
        }

        #endregion


        /// <summary>
        /// Indicates if the alarm has been defined
        /// </summary>
        public bool IsAlarmVisible
        {
            // False when the factory produced no alarm parameter; Activate, Release, Dispose and
            // Initialise all check it before they touch that parameter.
            get { return this.GenerateMsfAlarmsParameter != null; }
        }

        /// <summary>
        /// Indicates if the alarm is set
        /// </summary>
        public bool IsAlarmEnabled
        {
            // Short-circuit && keeps Value from being read on a null parameter, so the property
            // returns false when no alarm parameter exists.
            get { return this.IsAlarmVisible && this.GenerateMsfAlarmsParameter.Value.AsBool; }
        }
        

        /// <summary>
        /// Event handler for the Reset source paramter.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // A change to the reset source revalidates through ValidateActiveFunctions rather than
            // only this function.
            ValidateActiveFunctions();
        }

        /// <summary>
        /// Call a validation on this Function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReValidate(object sender, ParameterValueChangedEventArgs e)
        {
            // Value changes that arrive before initialisation is complete raise no validation.
            if (this.IsInitialised)
            {
                this.RaiseFunctionVmValidate();
            }
        }

        /// <summary>
        /// Handler for the GenerateMsfAlarms parameter change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GenerateMsfAlarmsParameter_ValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // IsAlarmEnabled is derived from this parameter's value, so bindings are notified
            // first; the active functions are then revalidated because AttributeValidation checks
            // the alarm chain.
            RaisePropertyChanged(() => this.IsAlarmEnabled);

            ValidateActiveFunctions();
        }
    }
}
