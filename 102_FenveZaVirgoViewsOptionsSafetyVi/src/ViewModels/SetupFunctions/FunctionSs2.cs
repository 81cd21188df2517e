/*
 * Builds the setup view model for one function made of two parameter groups, SS and SOS.
 * Initialise asks the main view model's ParameterFactory for every parameter by its key and then
 * calls Activate if the function is enabled. Activate subscribes change handlers and ties the SOS
 * group to the SS group: the SOS input is linked to the SS stopped output, and the SOS reset
 * selector and zero-speed threshold are copied from their SS counterparts. From then on, the
 * handlers keep these copies in step. Release and Dispose remove the handlers again. The array
 * properties tell FunctionBase which parameters count as activation, attribute, miscellaneous,
 * selector-wiring or diagnostic parameters.
 */
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using System.ComponentModel.DataAnnotations;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// Class FunctionSs2
    /// </summary>
    public class FunctionSs2 : FunctionBase
    {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="functionTemplate">Function Template.</param>
        /// <param name="functionNumber">Number.</param>
        public FunctionSs2(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {         
        }

        #endregion

        #region Initialise

        /// <summary>
        /// Internal Initialise Function.
        /// </summary>
        /// <param name="mainViewModel">Main View Model.</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);

            // SS2

            SsInputSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputSelector, this, true);
            // Each Generate call takes a key from the Private Constants region and this function
            // as owner, with the same trailing true flag. The enum-radio variant also takes a null
            // argument.
            SsStoppedParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SStopped, this, true);
            ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SResetSelector, this, true);
            SsStopRequestParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SStopRequest, this, true);
            SsStopModeParameter = mainViewModel.ParameterFactory.GenerateEnumRadioParameter(SStopMode, this, null, true);
            SsStopDecelerationParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopDeceleration, this, true);
            SsStopDwellTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopDwellTime, this, true);
            SsStopTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopTime, this, true);
            SsZeroSpeedToleranceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SZeroTolerance, this, true);
            SpeedControlToleranceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSpeedControlTolerance, this, true);
            SsErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSsErrorOutput, this, true);
            SsDiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SSsDiagnosticOutput, this, true);
            SsActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSsActivate, this, true);
            SsReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSsReady, this, true);
            SosInputSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SSosInputSelector, this, true);
            SosOutParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SSosOut, this, true);
            SosStandstillParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SSosStandstill, this, true);
            SosResetSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SSosReset, this, true);
            SosZeroSpeedThresholdParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSosZeroSpeedThreshold, this, true);
            SosMaxStandstillDistanceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSosMaxStandstillDistance, this, true);
            SosZeroSpeedModeParameter = mainViewModel.ParameterFactory.GenerateEnumRadioParameter(SSosStandstillMode, this, null, true);
            SosErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSosErrorOutput, this, true);
            SosDiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SSosDiagnosticOutput, this, true);
            SosActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSosActivate, this, true);
            SosReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSosReady, this, true);
            SsGenerateMsfAlarmsParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SsGenerateMsfAlarms, this, true);
            GenerateMsfAlarmsParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSosGenerateMsfAlarms, this, true);
            // Both alarm parameters must exist for IsAlarmVisible to hold. When they do, the
            // SOS-keyed one shows boolean mnemonics, and its value is copied into the SS-keyed one
            // so the pair starts out equal.
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.HasBooleanMnemonics = true;
                SsGenerateMsfAlarmsParameter.Value = GenerateMsfAlarmsParameter.Value;
            }

            // A disabled function gets no handlers, links or value copies here; it stays unwired
            // until Activate is called.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }



        /// <summary>
        /// Activate the function.
        /// </summary>
        /// <param name="mainViewModel">An instance of the <see cref="SetupMainViewModel"/></param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // Every subscription made here is removed again in both Release and Dispose. A handler
            // added here without a matching removal there would keep reacting after the function
            // is released.
            ResetSourceParameter.ParameterValueChanged += OnResetSourceParameterValueChanged;
            SsZeroSpeedToleranceParameter.ParameterValueChanged += ZeroSpeedToleranceParameterValueChanged;
            SsStopModeParameter.ParameterValueChanged += ReValidate;
            SsStopDecelerationParameter.ParameterValueChanged += ReValidate;
            // This uses the same condition as the matching removals. IsAlarmVisible cannot change
            // after Initialise, because both alarm properties are set only there, so subscribe and
            // unsubscribe stay paired.
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged += GenerateMsfAlarmsParameter_ValueChanged;
            }

            // The SOS input selector takes the SS stopped output's address as its value, and the
            // two are linked in both directions through InternalConnection. Release clears both
            // links.
            SosInputSelectorParameter.Value = SsStoppedParameter.Address;
            SosInputSelectorParameter.InternalConnection = SsStoppedParameter;
            SsStoppedParameter.InternalConnection = SosInputSelectorParameter;
            // These one-off copies align the SOS values at activation. Later edits reach them
            // through OnResetSourceParameterValueChanged and
            // ZeroSpeedToleranceParameterValueChanged.
            SosResetSelectorParameter.Value = ResetSourceParameter.Value;
            SosZeroSpeedThresholdParameter.Value = SsZeroSpeedToleranceParameter.Value;
            // The base activation runs last, after the links and copies above are in place.
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Releases the function.
        /// </summary>
        internal override void Release()
        {
            // Both directions of the link made in Activate are cleared before the handlers are
            // removed.
            SosInputSelectorParameter.InternalConnection = null;
            SsStoppedParameter.InternalConnection = null;
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            SsZeroSpeedToleranceParameter.ParameterValueChanged -= ZeroSpeedToleranceParameterValueChanged;
            SsStopModeParameter.ParameterValueChanged -= ReValidate;
            SsStopDecelerationParameter.ParameterValueChanged -= ReValidate;
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Release();
        }

        /// <summary>
        /// Dispose the function VM.
        /// </summary>
        public override void Dispose()
        {
            // This removes the same handlers as Release but leaves the InternalConnection links
            // untouched.
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            SsZeroSpeedToleranceParameter.ParameterValueChanged -= ZeroSpeedToleranceParameterValueChanged;
            SsStopModeParameter.ParameterValueChanged -= ReValidate;
            SsStopDecelerationParameter.ParameterValueChanged -= ReValidate;
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Dispose();
        }

        #endregion

        #region Validation

        /// <summary>
        /// Both checks always run, because &amp;= evaluates its right side even when ret is already
        /// false. The result is false if either check fails.
        /// </summary>
        protected override bool AttributeValidation()
        {
            var ret = true;
            // The warning applies only when this function's reset source holds one specific value
            // and the system reset selector holds another. The null guards mean a missing main
            // view model, system setup or system selector skips this check instead of throwing.
            if (ResetSourceParameter.Value == 0.002m && _mainViewModel != null && _mainViewModel.SystemSetup != null && _mainViewModel.SystemSetup.SystemResetSelectorParameter != null &&
                _mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == 0.001m)
            {
                AddWarning(string.Format(SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                ret = false;
            }
            // The alarm message check receives the SOS-keyed alarm parameter and false, and its
            // result is ANDed into the outcome.
            ret &= AddMessageForGenerateMsfAlarms(GenerateMsfAlarmsParameter, false);
            return ret;
        }
        #endregion

        #region Utilities

        /// <summary>
        /// The function always reports itself as alarm sensitive, whether or not the alarm
        /// parameters exist.
        /// </summary>
        internal override bool IsAlarmSensitive
        {
            get { return true; }            
        }

        /// <summary>
        /// Each get builds a new array, so callers cannot change the set by editing the array they
        /// receive.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                return new ISafetyParameter[] { SsActivateParameter, SosActivateParameter };
            }
        }

        /// <summary>
        /// Both alarm parameters and the SOS selectors appear here. SsInputSelectorParameter and
        /// ResetSourceParameter do not; they are exposed through InputSelectorParameters instead.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                return new ISafetyParameter[] 
                { SosInputSelectorParameter, 
                    SosResetSelectorParameter, 
                    SsStoppedParameter, 
                    SsStopModeParameter, 
                    SsStopDecelerationParameter, 
                    SsStopDwellTimeParameter, 
                    SsStopTimeParameter, 
                    SsZeroSpeedToleranceParameter, 
                    SpeedControlToleranceParameter, 
                    SosZeroSpeedModeParameter, 
                    SosMaxStandstillDistanceParameter, 
                    SosZeroSpeedThresholdParameter,
                    GenerateMsfAlarmsParameter,
                    SsGenerateMsfAlarmsParameter
                };
            }
        }

        /// <summary>
        /// The error, diagnostic and ready outputs of both groups are grouped here, apart from the
        /// attributes.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                return new ISafetyParameter[] 
                { 
                    SsErrorOutputParameter, 
                    SsDiagnosticOutputParameter, 
                    SsReadyParameter, 
                    SosErrorOutputParameter, 
                    SosDiagnosticOutputParameter, 
                    SosReadyParameter 
                };
            }
        }

        /// <summary>
        /// Only the SS input and the reset source are exposed as input selectors. The SOS input and
        /// SOS reset get their values from these SS parameters in Activate and the handlers.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            get { return new[] { SsInputSelectorParameter, ResetSourceParameter }; }
        }

        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get { return new[] { SosOutParameter, SsStopRequestParameter, SosStandstillParameter }; }
        }

        /// <summary>
        /// All three output selectors can connect downstream, but only SosOutParameter is singled
        /// out for validation.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get { return new[] { SosOutParameter }; }
        }
        //Since Low Speed Outputs can be symbolically generated, it should be included. 
        //All Output Selectors of the function should be connectable to the downstreams(eg: Low Speed outputs).
        protected override OutputSelectorParameter[] OutputSelectorParametersCanConnect
        {
            get { return new[] { SosOutParameter, SsStopRequestParameter, SosStandstillParameter }; }
        }

        /// <summary>
        /// Unlike InputSelectorParameters, this list also contains SosResetSelectorParameter, so it
        /// is treated as a predecessor too.
        /// </summary>
        protected override InputSelectorParameter[] InputSelectorParametersPredecessors
        {
            get { return new[] { SsInputSelectorParameter, ResetSourceParameter, SosResetSelectorParameter }; }
        }

        /// <summary>
        /// The diagnostic list covers both groups' selectors, attributes, alarm flags, error and
        /// diagnostic outputs. It leaves out the activate and ready parameters.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // This will be used when generating diagnostic log files.
                return new ISafetyParameter[]
                           {
                               SsInputSelectorParameter, 
                               SosInputSelectorParameter, 
                               ResetSourceParameter, 
                               SosResetSelectorParameter, 
                               SsStopRequestParameter, 
                               SsStoppedParameter,
                               SosStandstillParameter, 
                               SosOutParameter, 
                               SsStopModeParameter, 
                               SsStopDecelerationParameter, 
                               SsStopDwellTimeParameter,
                               SsStopTimeParameter, 
                               SsZeroSpeedToleranceParameter, 
                               SpeedControlToleranceParameter, 
                               SosZeroSpeedModeParameter, 
                               SosMaxStandstillDistanceParameter, 
                               SosZeroSpeedThresholdParameter,
                               GenerateMsfAlarmsParameter,
                               SsGenerateMsfAlarmsParameter,
                               SsErrorOutputParameter, 
                               SsDiagnosticOutputParameter,
                               SosErrorOutputParameter, 
                               SosDiagnosticOutputParameter,
                           };
            }
        }

        #endregion

        #region Functionality
        /// <summary>
        /// Both alarm parameters are null until Initialise assigns them, so this is false before
        /// initialisation.
        /// </summary>
        public bool IsAlarmVisible
        {
            get { return GenerateMsfAlarmsParameter != null && SsGenerateMsfAlarmsParameter != null; }
        }

        /// <summary>
        /// The value comes from the SOS-keyed alarm parameter via AsBool. The SS-keyed copy is not
        /// read here.
        /// </summary>
        public bool IsAlarmEnabled
        {
            get
            {
                if (IsAlarmVisible)
                {
                    return GenerateMsfAlarmsParameter.Value.AsBool;
                }
                return false;
            }
        }


        /// <summary>
        /// Once IsInitialised, the SOS reset selector takes the new value. For example, if the
        /// reset source changes to value V, SosResetSelectorParameter.Value becomes V.
        /// ValidateActiveFunctions runs on every change, initialised or not.
        /// </summary>
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            if (IsInitialised)
            {
                if (SosResetSelectorParameter != null)
                {
                    SosResetSelectorParameter.Value = e.NewValue;
                }
            }

            ValidateActiveFunctions();
        }

        /// <summary>
        /// Validation is raised only after initialisation, so changes to stop mode or stop
        /// deceleration during setup trigger nothing.
        /// </summary>
        private void ReValidate(object sender, ParameterValueChangedEventArgs e)
        {
            if (IsInitialised)
            {
                RaiseFunctionVmValidate();
            }
        }

        /// <summary>
        /// Unlike the reset handler, this copies the SS zero-speed tolerance into the SOS threshold
        /// with no IsInitialised check. It reads the parameter itself, not the event arguments.
        /// </summary>
        private void ZeroSpeedToleranceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            SosZeroSpeedThresholdParameter.Value = SsZeroSpeedToleranceParameter.Value;
        }
        /// <summary>
        /// The order is: mirror the alarm value, then notify bindings of IsAlarmEnabled, then
        /// revalidate. This way, both the notification and validation see the updated SS-keyed
        /// copy.
        /// </summary>
        private void GenerateMsfAlarmsParameter_ValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            if (IsAlarmVisible)
            {
                SsGenerateMsfAlarmsParameter.Value = GenerateMsfAlarmsParameter.Value;
            }
            RaisePropertyChanged(() => IsAlarmEnabled);
            ValidateActiveFunctions();
        }

        #endregion

        #region Private Constants

        /// <summary>
        /// These keys identify the SS parameters and are used only as lookup keys for
        /// ParameterFactory in Initialise.
        /// </summary>
        private const string SInputSelector = "Ss3InSource";
        private const string SStopped = "Ss3DemandOut";
        private const string SResetSelector = "Ss3ResetInSource";
        private const string SStopRequest = "Ss3StopRequest";
        private const string SStopMode = "Ss3StopMode";
        private const string SStopDeceleration = "Ss3StopDeceleration";
        private const string SStopDwellTime = "Ss3StopDwellTime";
        private const string SStopTime = "Ss3StopTime";
        private const string SZeroTolerance = "Ss3ZeroSpeedTolerance";
        private const string SSpeedControlTolerance = "Ss3SpeedControlTolerance";
        private const string SSsErrorOutput = "Ss3ErrorOut";
        private const string SSsDiagnosticOutput = "Ss3DiagnosticOut";
        private const string SSsActivate = "Ss3Activate";
        private const string SSsReady = "Ss3ReadyOut";
        private const string SsGenerateMsfAlarms = "Ss3GenerateMsfAlarms";

        /// <summary>
        /// These keys identify the SOS parameters and likewise serve only as lookup keys in
        /// Initialise.
        /// </summary>
        private const string SSosInputSelector = "Sos4SafeStopInSource";
        private const string SSosOut = "Sos4DemandOut";
        private const string SSosStandstill = "Sos4StandstillOut";
        private const string SSosReset = "Sos4ResetInSource";
        private const string SSosZeroSpeedThreshold = "Sos4ZeroSpeedThreshold";
        private const string SSosMaxStandstillDistance = "Sos4MaxStandstillDistance";
        private const string SSosStandstillMode = "Sos4ZeroSpeedMode";
        private const string SSosActivate = "Sos4Activate";
        private const string SSosErrorOutput = "Sos4ErrorOut";
        private const string SSosDiagnosticOutput = "Sos4DiagnosticOut";
        private const string SSosReady = "Sos4ReadyOut";
        private const string SSosGenerateMsfAlarms = "Sos4GenerateMsfAlarms";

        #endregion

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        #region Public Properties

        // SS2 Services.
        public InputSelectorParameter SsInputSelectorParameter { get; private set; }
        /// <summary>
        /// Its value is copied into SosResetSelectorParameter on activation and on each change once
        /// initialised.
        /// </summary>
        public InputSelectorParameter ResetSourceParameter { get; private set; }
        public OutputSelectorParameter SsStoppedParameter { get; private set; }
        public OutputSelectorParameter SsStopRequestParameter { get; private set; }
        public ISafetyParameter SsStopModeParameter { get; private set; }
        public ISafetyParameter SpeedControlToleranceParameter { get; private set; }
        public ISafetyParameter SsStopDecelerationParameter { get; private set; }
        public ISafetyParameter SsStopDwellTimeParameter { get; private set; }
        public ISafetyParameter SsStopTimeParameter { get; private set; }
        /// <summary>
        /// This is the source value for SosZeroSpeedThresholdParameter, which follows it on every
        /// change while subscribed.
        /// </summary>
        public ISafetyParameter SsZeroSpeedToleranceParameter { get; private set; }
        // SOS Services.
        public ISafetyParameter SosZeroSpeedThresholdParameter { get; private set; }
        /// <summary>
        /// Activate sets its value from SsStoppedParameter's address and links the two through
        /// InternalConnection.
        /// </summary>
        public InputSelectorParameter SosInputSelectorParameter { get; private set; }
        public InputSelectorParameter SosResetSelectorParameter { get; private set; }
        public OutputSelectorParameter SosStandstillParameter { get; private set; }
        public OutputSelectorParameter SosOutParameter { get; private set; }
        public ISafetyParameter SosMaxStandstillDistanceParameter { get; private set; }
        public ISafetyParameter SosZeroSpeedModeParameter { get; private set; }

        /// <summary>
        /// The activate parameters are private and reach FunctionBase only through
        /// ActivateParameters.
        /// </summary>
        private ISafetyParameter SsActivateParameter { get; set; }  
        private ISafetyParameter SosActivateParameter { get; set; }
        /// <summary>
        /// This mirrors GenerateMsfAlarmsParameter; it is copied from it in Initialise and in the
        /// alarm change handler.
        /// </summary>
        public ISafetyParameter SsGenerateMsfAlarmsParameter { get; private set; }

        // Miscellaneous.
        public ISafetyParameter GenerateMsfAlarmsParameter { get; private set; }
        public ISafetyParameter SsErrorOutputParameter { get; private set; }
        public ISafetyParameter SsDiagnosticOutputParameter { get; private set; }
        public ISafetyParameter SsReadyParameter { get; private set; }
        public ISafetyParameter SosErrorOutputParameter { get; private set; }
        public ISafetyParameter SosDiagnosticOutputParameter { get; private set; }
        public ISafetyParameter SosReadyParameter { get; private set; }
        #endregion
    }
}
