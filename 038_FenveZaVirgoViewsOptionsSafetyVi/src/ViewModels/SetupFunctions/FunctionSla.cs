/*
 * Defines a setup function with an activate parameter, limit-command and reset-source input
 * selectors, two output selectors, acceleration-limit, monitored-quadrant and Msf alarm
 * attributes, and error, diagnostic and ready outputs. Initialise builds every parameter name from
 * the function number, then Activate hooks value-changed handlers that trigger revalidation or a
 * UI refresh, and Release and Dispose remove the same handlers. AttributeValidation combines a
 * reset-source check against the system setup with CheckChainForGenerateMsfAlarms. The Msf alarm
 * parameter's handlers and flags are only touched while IsAlarmVisible is true.
 */
using System;
using FenveZa.Virgo.Utilities;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    public class FunctionSla : FunctionBase
    {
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

        public FunctionSla(FunctionTemplate functionTemplate, int functionNumber) : base(functionTemplate, functionNumber)
        {
        }

        // Input Parameters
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

        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);
            // Every name includes the function number, so instances with different numbers get
            // distinct parameter names; the diagnostic output is the only one created through
            // GenerateDiagnosticParameter.
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sla, Number, SActivate), this, true);
            SlaLimitCommandSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(Sla, Number, SLimitCommand), this, true);
            ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(Sla, Number, SReset), this, true);
            SlaOutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sla, Number, SOutput), this, true);
            SlaSafetyActiveParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sla, Number, SSafetyActive), this, true);
            SlaAccelerationLimitParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sla, Number, SAccelerationLimit), this, true);
            SlaMonitoredQuadrantParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sla, Number, SMonitoredQuadrant), this, true);
            ErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sla, Number, SError), this, true);
            DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(NameBuilder(Sla, Number, SDiagnostic), this, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sla, Number, SReady), this, true);
            GenerateMsfAlarmsParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Sla, Number, SGenerateMsfAlarms), this, true);

            // This is a performance tweak.  We know that this parameter contains boolean mnemonics, so we can
            // set the flag in advance, to avoid having to check each time the parameter is set
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.HasBooleanMnemonics = true;
            }

            // Activation must follow creation: the Activate override subscribes to
            // ResetSourceParameter and SlaAccelerationLimitParameter and would dereference null if
            // called before they were assigned.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Each subscription here has a matching removal in Release and Dispose under the same
        /// IsAlarmVisible condition; a handler added here but not removed there would keep firing
        /// after the function is released.
        /// </summary>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            ResetSourceParameter.ParameterValueChanged += OnResetSourceParameterValueChanged;
            SlaAccelerationLimitParameter.ParameterValueChanged += ReValidate;

            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged += GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Activate(mainViewModel);
        }

        internal override void Release()
        {
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            SlaAccelerationLimitParameter.ParameterValueChanged -= ReValidate;

            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Release();
        }

        /// <summary>
        /// Repeats the removals done in Release, so disposing a function that is still active does
        /// not leave its handlers attached to the parameters.
        /// </summary>
        public override void Dispose()
        {
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            SlaAccelerationLimitParameter.ParameterValueChanged -= ReValidate;

            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Dispose();
        }

        /// <summary>
        /// Returns false when either the reset-source check or the Msf alarm chain check fails, but
        /// runs both so that every message is added.
        /// </summary>
        protected override bool AttributeValidation()
        {
            var success = true;

            // validate Sla function
            // Reset source will only generate a warning if it is set to function reset
            // while the system reset selector disables system resetting
            if ((ResetSourceParameter.Value == 0.002m) &&
                _mainViewModel != null &&
                _mainViewModel.SystemSetup != null &&
                _mainViewModel.SystemSetup.SystemResetSelectorParameter != null &&
                _mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == 0.001m)
            {
                // Reached only when both exact decimal values match and the view model, system
                // setup and reset selector are all non-null; if any link in that chain is null the
                // warning is skipped instead of throwing.
                AddWarning(String.Format(SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                success = false;
            }

            // The check call is the left operand and & does not short-circuit, so it always runs
            // and adds its own messages even after the reset warning; a reset warning (false) with
            // a passing chain check (true) gives false.
            success = CheckChainForGenerateMsfAlarms(GenerateMsfAlarmsParameter) & success;

            return success;
        }

        protected override ISafetyParameter[] ActivateParameters
        {
            get { return new ISafetyParameter[] { ActivateParameter }; }
        }

        /// <summary>
        /// If the alarm parameter was not created, this array still holds a null entry in its third
        /// position.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters
        {
            get { return new ISafetyParameter[] { SlaAccelerationLimitParameter, SlaMonitoredQuadrantParameter, GenerateMsfAlarmsParameter }; }
        }

        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get { return new ISafetyParameter[] { ErrorOutputParameter, DiagnosticOutputParameter, ReadyParameter }; }
        }

        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                // Both input selectors are exposed here and also appear in DiagnosticsParameters.
                return new InputSelectorParameter[] { SlaLimitCommandSelectorParameter, ResetSourceParameter };
            }
        }
        
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                return new OutputSelectorParameter[] { SlaOutputParameter, SlaSafetyActiveParameter };
            }
        }

        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get
            {
                // Only SlaOutputParameter is listed; SlaSafetyActiveParameter is exposed in
                // OutputSelectorParameters but left out of this group.
                return new OutputSelectorParameter[] { SlaOutputParameter };
            }
        }

        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // Diagnostics omit ActivateParameter and ReadyParameter but include both
                // selectors, both outputs, the three attributes and the error and diagnostic
                // outputs.
                return new ISafetyParameter[] { SlaLimitCommandSelectorParameter, ResetSourceParameter, SlaOutputParameter, SlaSafetyActiveParameter,
                                                SlaAccelerationLimitParameter, SlaMonitoredQuadrantParameter, GenerateMsfAlarmsParameter, ErrorOutputParameter, DiagnosticOutputParameter};
            }
        }

        /// <summary>
        /// This parameter will be displayed
        /// </summary>
        public bool IsAlarmVisible
        {
            // True once Initialise has assigned a non-null alarm parameter; before Initialise, or
            // if the factory produced null, it is false and all alarm handling is bypassed.
            get { return GenerateMsfAlarmsParameter != null; }
        }

        /// <summary>
        /// Should a MSF be generated when SLA exceeds trip level
        /// </summary>
        public bool IsAlarmEnabled
        {
            get
            {
                // Guarded so a missing alarm parameter reads as disabled instead of throwing on
                // Value.
                if (IsAlarmVisible)
                {
                    return GenerateMsfAlarmsParameter.Value.AsBool;
                }

                return false;
            }
        }

        /// <summary>
        /// This event gets called when the Reset Source selector is changed
        /// </summary>
        private void OnResetSourceParameterValueChanged(object sender, OptionViewCommon.Events.ParameterValueChangedEventArgs e)
        {
            // Calls ValidateActiveFunctions directly, unlike ReValidate, so it is not held back by
            // IsInitialised.
            ValidateActiveFunctions();
        }

        /// <summary>
        /// This event gets called when the acceleration limit has changed.
        /// </summary>
        private void ReValidate(object sender, OptionViewCommon.Events.ParameterValueChangedEventArgs e)
        {
            // Changes raised before the function is initialised are ignored; afterwards the
            // function asks for its own revalidation through RaiseFunctionVmValidate.
            if (IsInitialised)
            {
                RaiseFunctionVmValidate();
            }
        }

        /// <summary>
        /// IsAlarmEnabled is computed and has no setter, so this handler raises its change
        /// notification explicitly before revalidating, letting bound UI follow the new alarm
        /// setting.
        /// </summary>
        private void GenerateMsfAlarmsParameter_ValueChanged(object sender, OptionViewCommon.Events.ParameterValueChangedEventArgs e)
        {
            // Refresh UI when selection has changed
            RaisePropertyChanged(() => IsAlarmEnabled);

            ValidateActiveFunctions();
        }
    }
}
