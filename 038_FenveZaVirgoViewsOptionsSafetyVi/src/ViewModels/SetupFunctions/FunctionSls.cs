/*
 * Builds and wires the setup view model for one numbered SLS safety function. Initialise asks the
 * main view model's parameter factory for every parameter, naming each from "Sls", the function
 * number and an attribute key, and then calls Activate if the function is enabled. Activate
 * computes OnlyZero and subscribes handlers to value changes on the reset, control-input and
 * deceleration parameters. Release and Dispose remove those same handlers before calling the base.
 * The overridden array properties sort the parameters into groups for the base class, and
 * AttributeValidation runs several checks, each of which can add a warning.
 */
using System;
using FenveZa.Common;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Helpers;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// Function view model for SLS
    /// </summary>
    public class FunctionSls : FunctionBase
    {
        #region --- Constants ---

        // ----- Attribute names -----

        private const string Sls = "Sls";
        /// <summary>
        /// Attribute keys combined with Sls and Number by NameBuilder in Initialise; the string
        /// value, not the constant name, is what forms the parameter name.
        /// </summary>
        private const string SSafeSpeedControl = "SpeedLimitInSource";
        private const string SZeroSpeedControl = "ZeroSpeedInSource";
        private const string SOutput = "DemandOut";
        private const string SSafetyActive = "SafetyActiveOut";
        private const string SAtZeroSpeed = "AtZeroSpeedOut";
        private const string SBelowSafeSpeed = "BelowSpeedLimitOut";
        private const string SResetSelector = "ResetInSource";
        private const string SRequestLimitedSpeed = "RequestLimitedSpeed";
        private const string SRequestStandstill = "RequestStandstill";
        private const string SDecelerationMode = "DecelerationMode";
        private const string SSafeSpeed = "SafeSpeed";
        /// <summary>
        /// The keys here end in 1 and 2 rather than echoing the constant names, so search by the
        /// string when tracing a parameter.
        /// </summary>
        private const string SDecelerationToSafeSpeed = "Deceleration1";
        private const string SDecelerationToZeroSpeed = "Deceleration2";
        private const string STimeToSafeSpeed = "TimeToSafeSpeed";
        private const string STimeToZeroSpeed = "TimeToZeroSpeed";
        private const string SZeroSpeedThreshold = "ZeroSpeedThreshold";
        private const string SMaxStandstillDistance = "MaxStandstillDistance";
        private const string SZeroSpeedMode = "ZeroSpeedMode";
        /// <summary>
        /// As with the deceleration keys, DwellTime1 belongs to the safe-speed stage and DwellTime2
        /// to the zero-speed stage.
        /// </summary>
        private const string SDwellTimeToSafeSpeed = "DwellTime1";
        private const string SDwellTimeToZeroSpeed = "DwellTime2";
        private const string SSpeedUnderrideMultiplier = "SpeedUnderrideMultiplier";
        private const string SSpeedControlTolerance = "SpeedControlTolerance";
        private const string SSpeedUnderrideInput = "SpeedUnderrideSource";
        private const string SErrorOutput = "ErrorOut";
        private const string SDiagnosticOutput = "DiagnosticOut";
        private const string SActivate = "Activate";
        private const string SReady = "ReadyOut";
        private const string SGenerateMsfAlarms = "GenerateMsfAlarms";

        // ----- Selector values -----

        private const decimal SelectorNone = 0.001m;

        #endregion

        //----- Private Variables ----

        bool _onlyZero;


        //----- Parameters -----

        public InputSelectorParameter SlsSafeSpeedControlSelectorParameter { get; private set; }
        /// <summary>
        /// Every parameter property stays null until Initialise assigns it, so the array overrides
        /// and handlers below must not be used before Initialise has run.
        /// </summary>
        public InputSelectorParameter SlsZeroSpeedControlSelectorParameter { get; private set; }
        public InputSelectorParameter ResetSourceParameter { get; private set; }
        public OutputSelectorParameter SlsOutputParameter { get; private set; }
        public OutputSelectorParameter SlsSafetyActiveParameter { get; private set; }
        public OutputSelectorParameter SlsAtZeroSpeedParameter { get; private set; }
        public OutputSelectorParameter SlsBelowSafeSpeedParameter { get; private set; }
        public OutputSelectorParameter SlsRequestSafeSpeedParameter { get; private set; }
        public OutputSelectorParameter SlsRequestZeroSpeedParameter { get; private set; }
        /// <summary>
        /// Created as an enum radio parameter; OnlyZero compares its Value against 0.
        /// </summary>
        public ISafetyParameter SlsDecelerationModeParameter { get; private set; }
        public ISafetyParameter SlsSafeSpeedParameter { get; private set; }
        public ISafetyParameter SlsDecelerationToSafeSpeedParameter { get; private set; }
        public ISafetyParameter SlsDecelerationToZeroSpeedParameter { get; private set; }
        public ISafetyParameter SlsTimeToSafeSpeedParameter { get; private set; }
        public ISafetyParameter SlsTimeToZeroSpeedParameter { get; private set; }
        public ISafetyParameter SlsZeroSpeedThresholdParameter { get; private set; }
        public ISafetyParameter SlsMaxStandstillDistanceParameter { get; private set; }
        public ISafetyParameter SlsZeroSpeedModeParameter { get; private set; }
        public ISafetyParameter SlsDwellTimeToSafeSpeedParameter { get; private set; }
        public ISafetyParameter SlsDwellTimeToZeroSpeedParameter { get; private set; }
        public ISafetyParameter SlsSpeedUnderrideMultiplierParameter { get; private set; }
        public ISafetyParameter SlsSpeedControlToleranceParameter { get; private set; }
        /// <summary>
        /// Forced to SelectorNone by OnInputParameterValueChanged whenever the speed limit input is
        /// SelectorNone.
        /// </summary>
        public InputSelectorParameter SlsSpeedUnderrideInputParameter { get; private set; }
        /// <summary>
        /// A null value here is what makes IsAlarmVisible false, which turns off all alarm wiring
        /// in this class.
        /// </summary>
        public ISafetyParameter GenerateMsfAlarmsParameter { get; private set; }
        public ISafetyParameter ErrorOutputParameter { get; private set; }
        public ISafetyParameter DiagnosticOutputParameter { get; private set; }
        /// <summary>
        /// Returned alone by ActivateParameters and kept out of every other group.
        /// </summary>
        public ISafetyParameter ActivateParameter { get; private set; }
        public ISafetyParameter ReadyParameter { get; private set; }

        // Logger
        static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Only forwards to the base; no parameter exists until Initialise runs.
        /// </summary>
        public FunctionSls(FunctionTemplate functionTemplate, int functionNumber) : base(functionTemplate, functionNumber) { }

        //--- FunctionVmBase overrides ---

        protected override ISafetyParameter[] ActivateParameters => new[] { ActivateParameter };


        /// <summary>
        /// Each SafetyFunction has a list of Parameters that are required for its correct operation.
        /// Each SafetyFunction has a Function list of FunctionParameterBase objects for each Parameter.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters => new ISafetyParameter[]
        {
            SlsDecelerationModeParameter, SlsSafeSpeedParameter, SlsDecelerationToSafeSpeedParameter,
            SlsDecelerationToZeroSpeedParameter, SlsTimeToSafeSpeedParameter, SlsTimeToZeroSpeedParameter,
            SlsZeroSpeedThresholdParameter, SlsMaxStandstillDistanceParameter, SlsZeroSpeedModeParameter,
            SlsDwellTimeToSafeSpeedParameter, SlsDwellTimeToZeroSpeedParameter,
            SlsSpeedUnderrideMultiplierParameter, SlsSpeedControlToleranceParameter, GenerateMsfAlarmsParameter
        };

        /// <summary>
        /// Each of these array properties builds a new array on every read, so it reflects whatever
        /// the properties hold at that moment, including nulls before Initialise.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters => new[]
        {
            ErrorOutputParameter, DiagnosticOutputParameter, ReadyParameter
        };


        /// <summary>
        /// Each SafetyFunction has a list of InputSelectorParameters.
        /// Each SafetyFunction has a Function list of FunctionInputSelectorParameters for each InputSelectorParameter.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters => new[]
        {
            SlsSafeSpeedControlSelectorParameter, SlsZeroSpeedControlSelectorParameter, ResetSourceParameter,
            SlsSpeedUnderrideInputParameter
        };


        /// <summary>
        /// Each SafetyFunction has a list of OutputSelectorParameters.
        /// Each SafetyFunction has a Function list of FunctionOutputSelectorParameters for each OutputSelectorParameter.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters => new[]
        {
            SlsOutputParameter, SlsSafetyActiveParameter, SlsAtZeroSpeedParameter, SlsBelowSafeSpeedParameter,
            SlsRequestSafeSpeedParameter, SlsRequestZeroSpeedParameter
        };

        /// <summary>
        /// Of the six output selectors, only the demand output is handed to the base for extra
        /// validation.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation => new[]
        {
            SlsOutputParameter
        };


        /// <summary>
        /// Holds the four input selectors, the six output selectors, the fourteen attribute
        /// parameters and the error and diagnostic outputs, in that order.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters => new ISafetyParameter[]
        {
            SlsSafeSpeedControlSelectorParameter, SlsZeroSpeedControlSelectorParameter, ResetSourceParameter,
            SlsSpeedUnderrideInputParameter, SlsOutputParameter, SlsSafetyActiveParameter, SlsAtZeroSpeedParameter,
            SlsBelowSafeSpeedParameter, SlsRequestSafeSpeedParameter, SlsRequestZeroSpeedParameter,
            SlsDecelerationModeParameter, SlsSafeSpeedParameter, SlsDecelerationToSafeSpeedParameter,
            SlsDecelerationToZeroSpeedParameter, SlsTimeToSafeSpeedParameter, SlsTimeToZeroSpeedParameter,
            SlsZeroSpeedThresholdParameter, SlsMaxStandstillDistanceParameter, SlsZeroSpeedModeParameter,
            SlsDwellTimeToSafeSpeedParameter, SlsDwellTimeToZeroSpeedParameter, SlsSpeedUnderrideMultiplierParameter,
            SlsSpeedControlToleranceParameter, GenerateMsfAlarmsParameter, ErrorOutputParameter,
            DiagnosticOutputParameter
        };


        // Post Create. Run through parameters and Create each SPV
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // The base initialisation runs first, before any parameter of this function is
            // generated.
            base.Initialise(mainViewModel);

            // Every parameter of this function comes from this single factory.
            var factory = mainViewModel.ParameterFactory;

            // Generate parameters.
            SlsSafeSpeedControlSelectorParameter = factory.GenerateInputSelectorParameter(NameBuilder(Sls, Number, SSafeSpeedControl), this, true);
            // Each call passes this function as owner, so the parameter is tied to this function's
            // number and its name is unique per function.
            SlsZeroSpeedControlSelectorParameter = factory.GenerateInputSelectorParameter(NameBuilder(Sls, Number, SZeroSpeedControl), this, true);
            SlsOutputParameter = factory.GenerateOutputSelectorParameter(NameBuilder(Sls, Number, SOutput), this, true);
            SlsSafetyActiveParameter = factory.GenerateOutputSelectorParameter(NameBuilder(Sls, Number, SSafetyActive), this, true);
            SlsAtZeroSpeedParameter = factory.GenerateOutputSelectorParameter(NameBuilder(Sls, Number, SAtZeroSpeed), this, true);
            SlsBelowSafeSpeedParameter = factory.GenerateOutputSelectorParameter(NameBuilder(Sls, Number, SBelowSafeSpeed), this, true);
            ResetSourceParameter = factory.GenerateInputSelectorParameter(NameBuilder(Sls, Number, SResetSelector), this, true);
            SlsRequestSafeSpeedParameter = factory.GenerateOutputSelectorParameter(NameBuilder(Sls, Number, SRequestLimitedSpeed), this, true);
            SlsRequestZeroSpeedParameter = factory.GenerateOutputSelectorParameter(NameBuilder(Sls, Number, SRequestStandstill), this, true);
            // Deceleration mode and zero speed mode are the only enum radio parameters, each
            // created with a null extra argument.
            SlsDecelerationModeParameter = factory.GenerateEnumRadioParameter(NameBuilder(Sls, Number, SDecelerationMode), this, null, true);
            SlsSafeSpeedParameter = factory.GenerateSafetyParameter(NameBuilder(Sls, Number, SSafeSpeed), this, true);
            SlsDecelerationToSafeSpeedParameter = factory.GenerateSafetyParameter(NameBuilder(Sls, Number, SDecelerationToSafeSpeed), this, true);
            SlsDecelerationToZeroSpeedParameter = factory.GenerateSafetyParameter(NameBuilder(Sls, Number, SDecelerationToZeroSpeed), this, true);
            SlsTimeToSafeSpeedParameter = factory.GenerateSafetyParameter(NameBuilder(Sls, Number, STimeToSafeSpeed), this, true);
            SlsTimeToZeroSpeedParameter = factory.GenerateSafetyParameter(NameBuilder(Sls, Number, STimeToZeroSpeed), this, true);
            SlsZeroSpeedThresholdParameter = factory.GenerateSafetyParameter(NameBuilder(Sls, Number, SZeroSpeedThreshold), this, true);
            SlsMaxStandstillDistanceParameter = factory.GenerateSafetyParameter(NameBuilder(Sls, Number, SMaxStandstillDistance), this, true);
            SlsZeroSpeedModeParameter = factory.GenerateEnumRadioParameter(NameBuilder(Sls, Number, SZeroSpeedMode), this, null, true);
            SlsDwellTimeToSafeSpeedParameter = factory.GenerateSafetyParameter(NameBuilder(Sls, Number, SDwellTimeToSafeSpeed), this, true);
            SlsDwellTimeToZeroSpeedParameter = factory.GenerateSafetyParameter(NameBuilder(Sls, Number, SDwellTimeToZeroSpeed), this, true);
            SlsSpeedUnderrideMultiplierParameter = factory.GenerateSafetyParameter(NameBuilder(Sls, Number, SSpeedUnderrideMultiplier), this, true);
            SlsSpeedControlToleranceParameter = factory.GenerateSafetyParameter(NameBuilder(Sls, Number, SSpeedControlTolerance), this, true);
            SlsSpeedUnderrideInputParameter = factory.GenerateInputSelectorParameter(NameBuilder(Sls, Number, SSpeedUnderrideInput), this, true);
            ErrorOutputParameter = factory.GenerateSafetyParameter(NameBuilder(Sls, Number, SErrorOutput), this, true);
            // The diagnostic output is the only parameter created through
            // GenerateDiagnosticParameter.
            DiagnosticOutputParameter = factory.GenerateDiagnosticParameter(NameBuilder(Sls, Number, SDiagnosticOutput), this, true);
            ActivateParameter = factory.GenerateSafetyParameter(NameBuilder(Sls, Number, SActivate), this, true);
            ReadyParameter = factory.GenerateSafetyParameter(NameBuilder(Sls, Number, SReady), this, true);
            // Generated last. If the factory yields null here, IsAlarmVisible is false and the
            // alarm setup below, in Activate, Release and Dispose, is skipped.
            GenerateMsfAlarmsParameter = factory.GenerateSafetyParameter(NameBuilder(Sls, Number, SGenerateMsfAlarms), this, true);

            if (IsAlarmVisible)
            {
                // Only reached when the alarm parameter exists; its value is later read with
                // AsBool in IsAlarmEnabled.
                GenerateMsfAlarmsParameter.HasBooleanMnemonics = true;
            }

            // A disabled function has its parameters created but no handlers subscribed until
            // Activate is called later.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }

        }

        // Re-subscribe ValueChanged events when function added / removed.
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // Example: speed limit input SelectorNone, zero speed input set to another selector
            // and deceleration mode 1 gives true. A mode of 0, or a speed limit input other than
            // SelectorNone, gives false.
            OnlyZero = SlsSafeSpeedControlSelectorParameter.Value == SelectorNone &&
                       SlsZeroSpeedControlSelectorParameter.Value != SelectorNone && SlsDecelerationModeParameter.Value != 0;

            // A reset source change triggers validation of all active functions, not only this
            // one.
            ResetSourceParameter.ParameterValueChanged += OnResetSourceParameterValueChanged;
            // These three subscriptions keep OnlyZero and the speed underride input in step with
            // the inputs that OnlyZero reads.
            SlsSafeSpeedControlSelectorParameter.ParameterValueChanged += OnInputParameterValueChanged;
            SlsZeroSpeedControlSelectorParameter.ParameterValueChanged += OnInputParameterValueChanged;
            SlsDecelerationModeParameter.ParameterValueChanged += OnInputParameterValueChanged;
            
            // Deceleration mode is subscribed twice, once for OnlyZero and once for revalidation.
            // Any handler added here needs a matching removal in Release and Dispose.
            SlsDecelerationModeParameter.ParameterValueChanged += ReValidate;
            SlsDecelerationToSafeSpeedParameter.ParameterValueChanged += ReValidate;
            SlsDecelerationToZeroSpeedParameter.ParameterValueChanged += ReValidate;

            // Must use the same condition as Release and Dispose so that subscription and removal
            // stay paired.
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged += GenerateMsfAlarmsParameter_ValueChanged;
            }
            
            // The base activation runs after this function's handlers are in place.
            base.Activate(mainViewModel);
        }

        // Function removed. Unsubscribe ValueChanged events.
        internal override void Release()
        {
            // Mirrors Activate handler for handler, so a released function no longer reacts to
            // parameter changes.
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            SlsSafeSpeedControlSelectorParameter.ParameterValueChanged -= OnInputParameterValueChanged;
            SlsZeroSpeedControlSelectorParameter.ParameterValueChanged -= OnInputParameterValueChanged;
            SlsDecelerationModeParameter.ParameterValueChanged -= OnInputParameterValueChanged;
            SlsDecelerationModeParameter.ParameterValueChanged -= ReValidate;
            SlsDecelerationToSafeSpeedParameter.ParameterValueChanged -= ReValidate;
            SlsDecelerationToZeroSpeedParameter.ParameterValueChanged -= ReValidate;

            // The alarm handler was only added when the alarm parameter exists, so it is only
            // removed under the same condition.
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }

            // The base release runs after this function's own handlers are detached.
            base.Release();
        }

        /// <summary>
        /// Removes the same handlers as Release, then disposes the base.
        /// </summary>
        public override void Dispose()
        {
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            SlsSafeSpeedControlSelectorParameter.ParameterValueChanged -= OnInputParameterValueChanged;
            SlsZeroSpeedControlSelectorParameter.ParameterValueChanged -= OnInputParameterValueChanged;
            SlsDecelerationModeParameter.ParameterValueChanged -= OnInputParameterValueChanged;
            SlsDecelerationModeParameter.ParameterValueChanged -= ReValidate;
            SlsDecelerationToSafeSpeedParameter.ParameterValueChanged -= ReValidate;
            SlsDecelerationToZeroSpeedParameter.ParameterValueChanged -= ReValidate;

            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }

            // The base dispose runs last, after this function's own handlers are gone.
            base.Dispose();
        }


        // Function specific validation
        protected override bool AttributeValidation()
        {
            // Warning message
            var validity = true;

            // Warns when the reset source holds selector value 0.002m while the system reset
            // selector is SelectorNone. The null-conditional chain makes the check quietly pass
            // when the main view model or system setup is missing.
            if (ResetSourceParameter.Value == 0.002m && _mainViewModel?.SystemSetup != null && _mainViewModel.SystemSetup.SystemResetSelectorParameter != null &&
                _mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == SelectorNone)
            {
                // The warning is added and validity drops to false, but the remaining checks still
                // run.
                AddWarning(string.Format(SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                validity = false;
            }

            // The check is written on the left of && so it always runs and adds its own warnings,
            // even when validity is already false.
            validity = CheckChainForGenerateMsfAlarms(GenerateMsfAlarmsParameter) && validity;

            // Same ordering as above, so each check gets to record its warning.
            validity = ValidateSpeedLimitAndZeroSpeedInputs() && validity;
            
            validity = ValidateSpeedLimitAndSpeedUnderrideInputs() && validity;

            // True only if no check failed. Each failed check has already added its warning
            // through AddWarning.
            return validity;
        }

        /// <summary>
        /// Lets the view react when only zero-speed control applies: the speed limit input is None,
        /// the zero speed input is set and the deceleration mode is not 0.
        /// </summary>
        public bool OnlyZero
        {
            get => _onlyZero;
            // Raises PropertyChanged on every assignment, even when the value does not change.
            private set
            {
                _onlyZero = value;
                RaisePropertyChanged(() => OnlyZero);
            }
        }

        public bool IsAlarmVisible
        {
            // Depends only on whether Initialise obtained the alarm parameter from the factory, so
            // it is false before Initialise.
            get { return GenerateMsfAlarmsParameter != null; }
        }

        public bool IsAlarmEnabled
        {
            get
            {
                if (IsAlarmVisible)
                {
                    // Reads the parameter value as a boolean. This is reached only when the
                    // parameter exists.
                    return GenerateMsfAlarmsParameter.Value.AsBool;
                }
                // Without the alarm parameter, alarms always count as disabled.
                return false;
            }
        }

        
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Revalidates every active function, not just this one.
            ValidateActiveFunctions();
        }

        private void ReValidate(object sender, ParameterValueChangedEventArgs e)
        {
            // Skips revalidation for changes that arrive before the base marks the function as
            // initialised.
            if (IsInitialised)
            {
                RaiseFunctionVmValidate();
            }
        }

        private void OnInputParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // SU can only be activated when SLS Speed Control Input is active, so must be set to None if the SLS Speed Control Input is none
            if (SlsSafeSpeedControlSelectorParameter.Value == SelectorNone)
            {
                // The speed underride input is not subscribed to this handler, so changing it here
                // does not call this method again.
                SlsSpeedUnderrideInputParameter.Value = SelectorNone;
            }

            // Same expression as in Activate. Both must change together or OnlyZero will differ
            // depending on whether it was set at activation or after an edit.
            OnlyZero = SlsSafeSpeedControlSelectorParameter.Value == SelectorNone &&
                       SlsZeroSpeedControlSelectorParameter.Value != SelectorNone && SlsDecelerationModeParameter.Value != 0;
        }

        private void GenerateMsfAlarmsParameter_ValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Notifies the view that IsAlarmEnabled may have changed, then revalidates all active
            // functions.
            RaisePropertyChanged(() => IsAlarmEnabled);
            ValidateActiveFunctions();
        }
        
        private bool ValidateSpeedLimitAndZeroSpeedInputs()
        {
            // Fails only when both the speed limit and zero speed inputs are SelectorNone. If
            // either input is set, the check passes.
            if (SlsSafeSpeedControlSelectorParameter.Value == SelectorNone &&
                SlsZeroSpeedControlSelectorParameter.Value == SelectorNone)
            {
                // Adds the warning to the function's list before reporting failure.
                AddWarning(SR.FunctionWarning_SpeedLimitAndZeroSpeedInputs);
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Reads CurrentDynamicInput instead of Value, so it tests the underride input's current
        /// dynamic input rather than its selector number.
        /// </summary>
        private bool ValidateSpeedLimitAndSpeedUnderrideInputs()
        {
            // Fails when the speed limit input is SelectorNone while the underride input still has
            // a dynamic input.
            if (SlsSafeSpeedControlSelectorParameter.Value == SelectorNone &&
                SlsSpeedUnderrideInputParameter.CurrentDynamicInput != null)
            {
                // Adds the warning to the function's list before reporting failure.
                AddWarning(SR.FunctionWarning_SpeedLimitAndSpeedUnderrideInputs);
                return false;
            }

            return true;
        }
    }
}
