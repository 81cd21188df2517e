/*
 * Defines the SS1Ext safety function in the setup view model. Initialise creates fifteen
 * parameters through the main view model's ParameterFactory under fixed names carrying an Ss2
 * prefix and no function number, marks the MSF alarm flag as boolean when the factory supplied
 * one, and activates the function when its own activate parameter reads true. Activate attaches
 * handlers to the reset source, the stop mode, the stop deceleration and, if present, the alarm
 * flag; Release and Dispose detach them, and each change leads to revalidation.
 * AttributeValidation combines a reset-source check against the system reset selector with the
 * result of AddMessageForGenerateMsfAlarms.
 */
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using NLog;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup.Contracts;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// External Controlled Stop (SS1Ext)
    /// </summary>
    public class FunctionSs1Ext : FunctionBase
    {
        #region Local constants

        /// <summary>
        /// These names are used as they stand, without NameBuilder or the function Number, so every
        /// instance of this class asks the factory for the same names.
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

        #endregion Local constants

        #region Properties & Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Gets the safety option express bits SS2 activate parameter.
        /// </summary>
        private ISafetyParameter SsActivateParameter { get; set; }

        /// <summary>
        /// Gets the input selector parameter.
        /// </summary>
        public InputSelectorParameter InputSelectorParameter { get; private set; }

        /// <summary>
        /// Gets the stopped parameter.
        /// </summary>
        public OutputSelectorParameter StoppedParameter { get; private set; }

        /// <summary>
        /// Gets the stop request parameter.
        /// </summary>
        public OutputSelectorParameter StopRequestParameter { get; private set; }

        /// <summary>
        /// Gets the stop type parameter.
        /// </summary>
        public ISafetyParameter StopModeParameter { get; private set; }

        /// <summary>
        /// Gets the speed control tolerance parameter.
        /// </summary>
        public ISafetyParameter SpeedControlToleranceParameter { get; private set; }

        /// <summary>
        /// Gets the ramp deceleration enhanced parameter.
        /// </summary>
        public ISafetyParameter StopDecelerationParameter { get; private set; }

        /// <summary>
        /// Gets the stop dwell time parameter.
        /// </summary>
        public ISafetyParameter StopDwellTimeParameter { get; private set; }

        /// <summary>
        /// Gets the stop time parameter.
        /// </summary>
        public ISafetyParameter StopTimeParameter { get; private set; }

        /// <summary>
        /// Gets the zero tolerance parameter.
        /// </summary>
        public ISafetyParameter ZeroToleranceParameter { get; private set; }

        /// <summary>
        /// Gets the reset source parameter.
        /// </summary>
        public InputSelectorParameter ResetSourceParameter { get; private set; }

        /// <summary>
        /// Gets the generate msf alarms parameter.
        /// </summary>
        public ISafetyParameter GenerateMsfAlarmsParameter { get; private set; }

        /// <summary>
        /// Gets the error output parameter.
        /// </summary>
        public ISafetyParameter ErrorOutputParameter { get; private set; }

        /// <summary>
        /// Gets the diagnostic output parameter.
        /// </summary>
        public ISafetyParameter DiagnosticOutputParameter { get; private set; }

        /// <summary>
        /// Gets the ready parameter.
        /// </summary>
        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion Properties & Fields

        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="FunctionSs1Ext" /> class.
        /// </summary>
        /// <param name="functionTemplate">The function template.</param>
        /// <param name="functionNumber">The function number.</param>
        public FunctionSs1Ext(FunctionTemplate functionTemplate, int functionNumber) : base(functionTemplate, functionNumber)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// base.Initialise runs before any parameter here exists, and IsEnabled reads false until
        /// SsActivateParameter is assigned on the next line.
        /// </summary>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);
            SsActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SsActivate, this, true);
            InputSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputSelector, this, true);
            ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SResetSelector, this, true);
            StoppedParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SStopped, this, true);
            StopRequestParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SStopRequest, this, true);
            StopModeParameter = mainViewModel.ParameterFactory.GenerateEnumRadioParameter(SStopMode, this, null, true);
            StopDecelerationParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopDeceleration, this, true);
            StopDwellTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopDwellTime, this, true);
            StopTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopTime, this, true);
            ZeroToleranceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SZeroTolerance, this, true);
            SpeedControlToleranceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSpeedControlTolerance, this, true);
            ErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SErrorOutput, this, true);
            // As in SEQV, the diagnostic output uses GenerateDiagnosticParameter instead of
            // GenerateSafetyParameter.
            DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SDiagnosticOutput, this, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SReady, this, true);
            GenerateMsfAlarmsParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SGenerateMsfAlarms, this, true);
            // IsAlarmVisible is only a null check on GenerateMsfAlarmsParameter, so the boolean
            // mnemonics are set only when the factory returned a parameter; every later use of
            // that parameter in this class is guarded the same way.
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.HasBooleanMnemonics = true;
            }
            // IsEnabled here is the override below, true only when SsActivateParameter reads true;
            // Activate must follow the parameter creation because it subscribes to
            // ResetSourceParameter, StopModeParameter and StopDecelerationParameter.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        /// <summary>
        /// The alarm handler is attached under the same IsAlarmVisible condition that Release and
        /// Dispose use to detach it, which keeps the subscription and unsubscription paired as long
        /// as GenerateMsfAlarmsParameter is not replaced.
        /// </summary>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            ResetSourceParameter.ParameterValueChanged += OnResetSourceParameterValueChanged;
            // Stop mode and deceleration share ReValidate, which calls RaiseFunctionVmValidate,
            // whereas the reset source handler calls ValidateActiveFunctions.
            StopModeParameter.ParameterValueChanged += ReValidate;
            StopDecelerationParameter.ParameterValueChanged += ReValidate;
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged += GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Removes each handler Activate added, using the same alarm guard, before the base
        /// release.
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
        /// Performs the same unsubscription as Release, so disposal detaches the handlers even when
        /// Release was not called.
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

        /// <summary>
        /// Overrides the base check: false while SsActivateParameter is still null, for example
        /// during base.Initialise, and otherwise the boolean reading of its value.
        /// </summary>
        protected override bool IsEnabled
        {
            get
            {
                bool result = false;
                if (SsActivateParameter != null)
                {
                    if (SsActivateParameter.Value.AsBool)
                    {
                        result = true;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Example: a reset source of 0.002m with the system reset selector at 0.001m adds a
        /// warning and sets result to false; a null anywhere along _mainViewModel.SystemSetup skips
        /// that check.
        /// </summary>
        protected override bool AttributeValidation()
        {
            var result = true;
            if (ResetSourceParameter.Value == 0.002m && _mainViewModel != null && _mainViewModel.SystemSetup != null && _mainViewModel.SystemSetup.SystemResetSelectorParameter != null && _mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == 0.001m)
            {
                this.AddWarning(string.Format(SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                result = false;
            }

            // The alarm check is the left operand, so it always runs and can add its own message
            // even when the reset check already failed; putting result first would short-circuit
            // it away whenever result is false.
            return AddMessageForGenerateMsfAlarms(GenerateMsfAlarmsParameter, false) && result;
        }

        /// <summary>
        /// Reports this function as alarm sensitive unconditionally, whether or not the alarm
        /// parameter exists.
        /// </summary>
        internal override bool IsAlarmSensitive => true;

        /// <summary>
        /// Both the activate group and its instance-code group hold only SsActivateParameter.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters => new[] { SsActivateParameter };
        protected override ISafetyParameter[] ActivateParametersInstanceCodes => new[] { SsActivateParameter };

        /// <summary>
        /// GenerateMsfAlarmsParameter is listed even when IsAlarmVisible is false, so this array
        /// and DiagnosticsParameters can then contain a null entry.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters => new[] { StopModeParameter, StopDecelerationParameter, StopDwellTimeParameter, StopTimeParameter, ZeroToleranceParameter, SpeedControlToleranceParameter, GenerateMsfAlarmsParameter };

        protected override ISafetyParameter[] MiscellaneousParameters => new[] { ErrorOutputParameter, DiagnosticOutputParameter, ReadyParameter };

        public override InputSelectorParameter[] InputSelectorParameters => new[] { InputSelectorParameter, ResetSourceParameter };

        public override OutputSelectorParameter[] OutputSelectorParameters => new[] { StoppedParameter, StopRequestParameter };

        /// <summary>
        /// Only StoppedParameter requires output validation, while both output selectors are listed
        /// as able to connect.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation => new[] { StoppedParameter };

        protected override OutputSelectorParameter[] OutputSelectorParametersCanConnect => new[] { StoppedParameter, StopRequestParameter };

        /// <summary>
        /// Every parameter except SsActivateParameter and ReadyParameter is included.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters => new ISafetyParameter[] { InputSelectorParameter, ResetSourceParameter, StoppedParameter, StopRequestParameter, StopModeParameter, StopDecelerationParameter, StopDwellTimeParameter, StopTimeParameter, ZeroToleranceParameter, SpeedControlToleranceParameter, GenerateMsfAlarmsParameter, ErrorOutputParameter, DiagnosticOutputParameter };

        #endregion Methods

        #region Local methods

        /// <summary>
        /// Called when the reset source parameter changes
        /// </summary>
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // The reset source is read by AttributeValidation, so a change reruns validation of
            // the active functions.
            ValidateActiveFunctions();
        }

        private void ReValidate(object sender, ParameterValueChangedEventArgs e)
        {
            // Changes that arrive while IsInitialised is false raise no validation request.
            if (IsInitialised)
            {
                RaiseFunctionVmValidate();
            }
        }

        /// <summary>Gets a value indicating whether the alarm parameter is visible.</summary>
        /// <value><c>true</c> if the alarm parameter is visible; otherwise, <c>false</c>.</value>
        public bool IsAlarmVisible => GenerateMsfAlarmsParameter != null;

        /// <summary>Gets a value indicating whether [alarm enabled].</summary>
        /// <value><c>true</c> if [alarm enabled]; otherwise, <c>false</c>.</value>
        public bool IsAlarmEnabled
        {
            get
            {
                // Without the alarm parameter, the alarm counts as disabled instead of
                // dereferencing a null parameter.
                if (IsAlarmVisible)
                {
                    return GenerateMsfAlarmsParameter.Value.AsBool;
                }
                else
                {
                    return false;
                }

            }
        }

        /// <summary>Called when [generate MSF alarms parameter value changed].</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ParameterValueChangedEventArgs"/> instance containing the event data.</param>
        private void GenerateMsfAlarmsParameter_ValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // IsAlarmEnabled is derived from the parameter, so its change is announced by hand;
            // revalidation follows because AttributeValidation passes this parameter to
            // AddMessageForGenerateMsfAlarms.
            this.RaisePropertyChanged(() => IsAlarmEnabled);
            ValidateActiveFunctions();
        }

        #endregion
    }
}
