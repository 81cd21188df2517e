using System;
using System.Linq.Expressions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;
using SafetyStrings = FenveZa.Virgo.Views.Options.SafetyViews.Strings.SR;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// SOS specialisation of <see cref="FunctionBase"/>. This defines the behaviour and structure of
    /// the SOS function and holds the function specific <see cref="ISafetyParameter"/>s.
    /// </summary>
    public class FunctionSos : FunctionBase
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        #region Internal Constants

        private const string Sos = "Sos";
        private const string SInputSelector = "SafeStopInSource";
        private const string SOut = "DemandOut";
        private const string SStandstill = "StandstillOut";
        private const string SResetSelector = "ResetInSource";
        private const string SZeroSpeed = "ZeroSpeedThreshold";
        private const string SMaxStandstillDistance = "MaxStandstillDistance";
        private const string SZeroSpeedMode = "ZeroSpeedMode";
        private const string SActivate = "Activate";
        private const string SErrorOutput = "ErrorOut";
        private const string SDiagnosticOutput = "DiagnosticOut";
        private const string SReady = "ReadyOut";
        private const string SGenerateMsfAlarms = "GenerateMsfAlarms";

        #endregion

        #region Public Properties

        #region Parameters

        /// <summary>
        /// Gets the activate parameter.
        /// </summary>
        /// <value>
        /// The activate parameter.
        /// </value>
        public ISafetyParameter ActivateParameter { get; private set; }

        /// <summary>
        /// Gets the SOS zero speed parameter.
        /// </summary>
        /// <value>
        /// The SOS zero speed parameter.
        /// </value>
        public ISafetyParameter SosZeroSpeedParameter { get; private set; }

        /// <summary>
        /// Gets the input selector parameter.
        /// </summary>
        /// <value>
        /// The input selector parameter.
        /// </value>
        public InputSelectorParameter SosInputSelectorParameter { get; private set; }

        /// <summary>
        /// Gets the reset source parameter.
        /// </summary>
        /// <value>
        /// The reset source parameter.
        /// </value>
        public InputSelectorParameter ResetSourceParameter { get; private set; }

        /// <summary>
        /// Gets the SOS standstill parameter.
        /// </summary>
        /// <value>
        /// The SOS standstill parameter.
        /// </value>
        public OutputSelectorParameter SosStandstillParameter { get; private set; }

        /// <summary>
        /// Gets the SOS out parameter.
        /// </summary>
        /// <value>
        /// The SOS out parameter.
        /// </value>
        public OutputSelectorParameter SosOutParameter { get; private set; }

        /// <summary>
        /// Gets the maximum standstill distance parameter.
        /// </summary>
        /// <value>
        /// The maximum standstill distance parameter.
        /// </value>
        public ISafetyParameter SosMaxStandstillDistanceParameter { get; private set; }

        /// <summary>
        /// Gets the zero speed mode parameter.
        /// </summary>
        /// <value>
        /// The zero speed mode parameter.
        /// </value>
        public ISafetyParameter SosZeroSpeedModeParameter { get; private set; }

        /// <summary>
        /// Gets the generate msf alarm parameter.
        /// </summary>
        /// <value>
        /// The generate msf alarm parameter.
        /// </value>
        public ISafetyParameter GenerateMsfAlarmsParameter { get; private set; }

        /// <summary>
        /// Gets the error output parameter.
        /// </summary>
        /// <value>
        /// The error output parameter.
        /// </value>
        public ISafetyParameter ErrorOutputParameter { get; private set; }

        /// <summary>
        /// Gets the diagnostic output parameter.
        /// </summary>
        /// <value>
        /// The diagnostic output parameter.
        /// </value>
        public ISafetyParameter DiagnosticOutputParameter { get; private set; }

        /// <summary>
        /// Gets the ready out parameter.
        /// </summary>
        /// <value>
        /// The ready safety parameter.
        /// </value>
        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionSos"/> class.
        /// </summary>
        /// <param name="functionTemplate">The function template.</param>
        /// <param name="functionNumber">The function number.</param>
        public FunctionSos(FunctionTemplate functionTemplate, int functionNumber) 
            : base(functionTemplate, functionNumber)
        {
        }

        /// <summary>
        /// Initialises the function and sets up the underlying <see cref="ISafetyParameter"/>s.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // The base class is initialised first so that Number and the function's base state are
            // in place before any parameter name is built from them.
            base.Initialise(mainViewModel);

            // parameters for all SOS types
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Sos, Number, SActivate), this, true);
                
            // Each parameter name is built from the "Sos" prefix, the function number and a
            // suffix, so every numbered SOS instance binds to its own set of parameters.
            SosInputSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(
                NameBuilder(Sos, Number, SInputSelector), this, true);

            ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(
                NameBuilder(Sos, Number, SResetSelector), this, true);

            SosStandstillParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(
                NameBuilder(Sos, Number, SStandstill), this, true);

            SosOutParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(
                NameBuilder(Sos, Number, SOut), this, true);

            SosMaxStandstillDistanceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Sos, Number, SMaxStandstillDistance), this, true);

            // The zero speed mode is generated as an enum radio parameter, and null is passed for
            // the argument that follows the owner.
            SosZeroSpeedModeParameter = mainViewModel.ParameterFactory.GenerateEnumRadioParameter(
                NameBuilder(Sos, Number, SZeroSpeedMode), this, null, true);

            SosZeroSpeedParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Sos, Number, SZeroSpeed), this, true);

            ErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Sos, Number, SErrorOutput), this, true);

            DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(
                NameBuilder(Sos, Number, SDiagnosticOutput), this, true);
                
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Sos, Number, SReady), this, true);

            // When the factory yields no alarm parameter, this property stays null and
            // IsAlarmVisible turns false. Every later alarm step is guarded on that.
            GenerateMsfAlarmsParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Sos, Number, SGenerateMsfAlarms), this, true);

            // enum parameters need boolean mnemonics
            if (IsAlarmVisible)
            {
                // The alarm flag is shown with boolean mnemonics rather than as a raw enum value,
                // and this applies only when the parameter exists.
                GenerateMsfAlarmsParameter.HasBooleanMnemonics = true;
            }

            // Only enabled functions hook up handlers and validation here. A disabled function is
            // activated later through Activate.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Activate the function and hook up the event handlers and validation.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // Activate subscribes the handlers, so it must be matched by one Release or Dispose. A
            // second Activate without a Release would add the handlers twice and run validation
            // twice per change.
            ResetSourceParameter.ParameterValueChanged += OnResetSourceParameterValueChanged;

            // The cast assumes the generated alarm parameter also implements ICachedToolParameter;
            // otherwise it throws InvalidCastException. The same guard must be used when
            // unsubscribing.
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged += GenerateMsfAlarmsParameter_ValueChanged;
            }

            // do this after activation as this may cause validation
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Release all callbacks so that the function can be destroyed and it's memory freed
        /// </summary>
        internal override void Release()
        {
            // This unsubscribes with the same guards used in Activate. Removing a handler that was
            // never added does nothing, so calling this on a function that never activated is
            // harmless.
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;

            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }

            // The base release runs last, after this class has detached its own handlers.
            base.Release();
        }

        /// <summary>
        /// Dispose of this instance.
        /// </summary>
        public override void Dispose()
        {
            // Dispose repeats the unsubscription from Release, so whichever path tears the
            // function down, no handler keeps this instance alive.
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;

            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }
            
            base.Dispose();
        }

        /// <summary>
        /// This method validates the function.
        /// </summary>
        /// <returns>bool indicating valid or invalid</returns>
        protected override bool AttributeValidation()
        {
            // Each check that fails adds its own warning and clears the result, so one validation
            // pass reports every problem instead of stopping at the first.
            bool result = true;

            // Validate that a function reset and SystemReset are not configured incorrectly
            if (ResetSourceParameter.Value == (PValue)0.002M &&
                _mainViewModel != null && _mainViewModel.SystemSetup != null &&
                _mainViewModel.SystemSetup.SystemResetSelectorParameter != null &&
                _mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == (PValue)0.001M)
            {
                // The warning fires only for one pairing: this function's reset source is 0.002
                // while the system reset selector is 0.001. Each link in the system setup chain is
                // null-checked, because validation can run before the system setup exists.
                AddWarning(String.Format(SafetyStrings.WarningMessage_DisabledSystemResetIsFunctionReset));
                result = false;
            }

            // ensure that if the alarm is visible and enabled then it is correctly configured in the project
            result = AddMessageForGenerateMsfAlarms(GenerateMsfAlarmsParameter, false) && result;

            // The alarm check is evaluated before "&& result", so its message is still added even
            // when the reset check has already failed.
            return result;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is alarm sensitive - can it raise a safety alarm.
        /// </summary>
        internal override bool IsAlarmSensitive
        {
            get
            {
                // SOS can always raise a safety alarm, whatever the alarm parameter's state.
                return true;
            }
        }

        /// <summary>
        /// Gets the activate parameters.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                // These arrays group the parameters for the setup screens and are rebuilt on each
                // get, so changing an element does not change what the function holds.
                return new[] { ActivateParameter };
            }
        }

        /// <summary>
        /// Gets the attribute parameters.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                // GenerateMsfAlarmsParameter can be null, in which case this array holds a null
                // entry.
                return new[]
                    {
                        SosZeroSpeedModeParameter,
                        SosMaxStandstillDistanceParameter,
                        SosZeroSpeedParameter,
                        GenerateMsfAlarmsParameter
                    };
            }
        }

        /// <summary>
        /// Gets the miscellaneous parameters.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                return new[] { ErrorOutputParameter, DiagnosticOutputParameter, ReadyParameter };
            }
        }

        /// <summary>
        /// Gets the input selector parameters.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                return new[] { SosInputSelectorParameter, ResetSourceParameter };
            }
        }

        /// <summary>
        /// Gets the output selector parameters.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                return new[] { SosOutParameter, SosStandstillParameter };
            }
        }

        /// <summary>
        /// Gets the output selector parameters requiring validation.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get
            {
                // Only the demand output needs output selector validation; the standstill output
                // is listed for selection but is never validated.
                return new[] { SosOutParameter };
            }
        }

        /// <summary>
        /// Gets the diagnostics parameters.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // ActivateParameter, ReadyParameter and the alarm-visibility state are left out of
                // the diagnostics set.
                return new[]
                    {
                        SosInputSelectorParameter,
                        ResetSourceParameter,
                        SosOutParameter,
                        SosStandstillParameter,
                        SosZeroSpeedModeParameter,
                        SosMaxStandstillDistanceParameter,
                        SosZeroSpeedParameter,
                        GenerateMsfAlarmsParameter,
                        ErrorOutputParameter,
                        DiagnosticOutputParameter
                    };
            }
        }

        /// <summary>
        /// Gets a value indicating whether the alarm related parameters are visible.
        /// </summary>
        public bool IsAlarmVisible
        {
            get
            {
                // Visibility depends only on whether the parameter was generated during
                // Initialise, so it is fixed for the life of the instance once Initialise has run.
                return GenerateMsfAlarmsParameter != null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the alarm related parameters are enabled.
        /// </summary>
        public bool IsAlarmEnabled
        {
            get
            {
                // When there is no alarm parameter this returns false, so an absent alarm is
                // treated the same as a disabled one.
                return IsAlarmVisible ? GenerateMsfAlarmsParameter.Value.AsBool : false;
            }
        }

        /// <summary>
        /// Handles the ParameterValueChanged event of the ResetSourceParameter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ParameterValueChangedEventArgs"/> instance containing the event data.</param>
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Changing the reset source can create or clear the reset conflict warning, so all
            // active functions are revalidated, not only this one.
            ValidateActiveFunctions();
        }

        /// <summary>
        /// Handles the ParameterValueChanged event of the GenerateMsfAlarmsParameter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ParameterValueChangedEventArgs"/> instance containing the event data.</param>
        private void GenerateMsfAlarmsParameter_ValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // The bound IsAlarmEnabled is refreshed first, so screens show the new state before
            // revalidation adds or clears the alarm configuration message.
            RaisePropertyChanged(() => IsAlarmEnabled);
            ValidateActiveFunctions();
        }
    }
}
