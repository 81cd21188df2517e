/*
 * Combines two groups of drive parameters into one setup function: a safe-stop group keyed by the
 * "Ss3…" short codes and a safe-operating-stop group keyed by the "Sos4…" codes. Initialise
 * creates every parameter through the main view model's parameter factory, and the base class
 * reads the overridden array properties to learn how each parameter is used. Activate subscribes
 * change handlers and wires the groups together: the stop output is linked both ways to the
 * operating-stop input, and the reset source and zero-speed tolerance are copied into their
 * operating-stop counterparts, with handlers keeping those copies in step. Release and Dispose
 * remove the subscriptions, and Release also clears the links. Initialise must run before
 * Activate, since Activate dereferences the parameters Initialise creates.
 */
using System.Linq;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.OptionViewCommon;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// Reperesentation of SS2 function for Safety View.
    /// </summary>
    public class FunctionSs2 : FunctionBase
    {
        // Parameter short code
        private const string SInputSelector = "Ss3InSource";
        /// <summary>
        /// Each short code is passed once to the parameter factory in Initialise to create the
        /// matching property below.
        /// </summary>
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
        /// Short codes for the operating-stop group; several of these parameters are driven from
        /// their safe-stop counterparts once Activate runs.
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

        /// <summary>
        /// This is to handle the logging.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Exposed through InputSelectorParameters and also listed as a predecessor and a
        /// diagnostic.
        /// </summary>
        public InputSelectorParameter SsInputSelectorParameter { get; private set; }        // Ss3InSource

        /// <summary>
        /// Gets the parameter used to activate/deactivate the Safe Stop Function
        /// </summary>
        private ISafetyParameter SsActivateParameter { get; set; }      // Ss3Activate

        /// <summary>
        /// Changes are mirrored into SosResetSelectorParameter by
        /// OnResetSourceParameterValueChanged, and its value is checked against the system reset
        /// selector in AttributeValidation.
        /// </summary>
        public InputSelectorParameter ResetSourceParameter { get; private set; }            // Ss3ResetInSource

        /// <summary>
        /// Linked both ways to SosInputSelectorParameter in Activate. It is left out of
        /// OutputSelectorParameters, so it is only reachable as an attribute and a diagnostic.
        /// </summary>
        public OutputSelectorParameter SsStoppedParameter { get; private set; }             // Ss3DemandOut

        public OutputSelectorParameter SsStopRequestParameter { get; private set; }         // Ss3StopRequest

        public ISafetyParameter SsStopModeParameter { get; private set; }                   // Ss3StopMode

        public ISafetyParameter SpeedControlToleranceParameter { get; private set; }        // Ss3SpeedControlTolerance

        public ISafetyParameter SsStopDecelerationParameter { get; private set; }           // Ss3StopDeceleration

        public ISafetyParameter SsStopDwellTimeParameter { get; private set; }              // Ss3StopDwellTime

        public ISafetyParameter SsStopTimeParameter { get; private set; }                   // Ss3StopTime

        public ISafetyParameter SsZeroSpeedToleranceParameter { get; private set; }         // Ss3ZeroSpeedTolerance

        /// <summary>
        /// Holds a copy of SsZeroSpeedToleranceParameter, set in Activate and refreshed by
        /// ZeroSpeedToleranceParameterValueChanged.
        /// </summary>
        public ISafetyParameter SosZeroSpeedThresholdParameter { get; private set; }        // Sos4ZeroSpeedThreshold

        /// <summary>
        /// Its value is set to SsStoppedParameter.Address in Activate. It is absent from
        /// InputSelectorParameters and the predecessors, so it is driven internally and not chosen
        /// as an input.
        /// </summary>
        public InputSelectorParameter SosInputSelectorParameter { get; private set; }       // Sos4SafeStopInSource

        /// <summary>
        /// Follows ResetSourceParameter. It appears among the predecessors but not in
        /// InputSelectorParameters.
        /// </summary>
        public InputSelectorParameter SosResetSelectorParameter { get; private set; }       // Sos4ResetInSource

        public OutputSelectorParameter SosStandstillParameter { get; private set; }         // Sos4StandstillOut

        /// <summary>
        /// The only output listed in OutputSelectorParametersRequiringValidation.
        /// </summary>
        public OutputSelectorParameter SosOutParameter { get; private set; }                // Sos4DemandOut

        public ISafetyParameter SosMaxStandstillDistanceParameter { get; private set; }     // Sos4MaxStandstillDistance

        public ISafetyParameter SosZeroSpeedModeParameter { get; private set; }             // Sos4ZeroSpeedMode

        /// <summary>
        /// Gets the parameter used to activate/deactivate the Safe Operating Stop Function.
        /// </summary>
        private ISafetyParameter SosActivateParameter { get; set; }      // Sos4Activate


        /// <summary>
        /// Gets the parameter used to generate alarm when SS3 Function is configured.
        /// </summary>
        public ISafetyParameter SsGenerateMsfAlarmsParameter { get; private set; }     // Ss3GenerateMsfAlarms

        /// <summary>
        /// Gets the parameter used to generate alarm during the error condition.
        /// </summary>
        public ISafetyParameter GenerateMsfAlarmsParameter { get; private set; }        // Sos4GenerateMsfAlarms

        /// <summary>
        /// The six error, diagnostic and ready outputs, three per group, are grouped in
        /// MiscellaneousParameters.
        /// </summary>
        public ISafetyParameter SsErrorOutputParameter { get; private set; }            // Ss3ErrorOut

        public ISafetyParameter SsDiagnosticOutputParameter { get; private set; }       // Ss3DiagnosticOut

        public ISafetyParameter SsReadyParameter { get; private set; }                  // Ss3ReadyOut

        public ISafetyParameter SosErrorOutputParameter { get; private set; }           // Sos4ErrorOut

        public ISafetyParameter SosDiagnosticOutputParameter { get; private set; }      // Sos4DiagnosticOut

        public ISafetyParameter SosReadyParameter { get; private set; }                 // Sos4ReadyOut

        /// <summary>
        /// Initialises a new instance of FunctionSs2 class.
        /// </summary>
        /// <param name="functionTemplate">
        /// The function template.
        /// </param>
        /// <param name="functionNumber">
        /// The function number.
        /// </param>
        public FunctionSs2(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        #region FUNCTION IMPLEMENTATION

        #region PROPERTIES

        /// <summary>
        /// Always true for this function, whatever the state of the alarm parameters.
        /// </summary>
        internal override bool IsAlarmSensitive
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns one activate parameter per group. Each get builds a new array, so callers never
        /// share or mutate a stored list.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                return new[]
                {
                    SsActivateParameter,
                    SosActivateParameter
                };
            }
        }

        /// <summary>
        /// Fourteen entries. The safe-stop input selector and reset source are left out here
        /// because they are exposed through InputSelectorParameters instead. The operating-stop
        /// selectors and the stop output are included because they are driven internally.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                return new ISafetyParameter[]
                {
                    SosInputSelectorParameter,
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
        /// Error, diagnostic and ready outputs for the safe-stop group first, then the same three
        /// for the operating-stop group.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                return new[]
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
        /// Only the two safe-stop inputs are offered as user inputs. The operating-stop inputs take
        /// their values from Activate and the change handlers.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                return new[]
                {
                    SsInputSelectorParameter,
                    ResetSourceParameter
                };
            }
        }

        /// <summary>
        /// Three outputs. SsStoppedParameter is excluded because it feeds SosInputSelectorParameter
        /// internally.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                return new[]
                {
                    SosOutParameter,
                    SsStopRequestParameter,
                    SosStandstillParameter
                };
            }
        }

        /// <summary>
        /// Only the operating-stop demand output is singled out for output validation.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get
            {
                return new[]
                {
                    SosOutParameter
                };
            }
        }

        /// <summary>
        /// Same three outputs as OutputSelectorParameters, so every exposed output may also be
        /// connected.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersCanConnect
        {
            get
            {
                return new[]
                {
                    SosOutParameter,
                    SsStopRequestParameter,
                    SosStandstillParameter
                };
            }
        }

        /// <summary>
        /// Adds SosResetSelectorParameter to the two exposed inputs, so the mirrored reset also
        /// counts as a predecessor. SosInputSelectorParameter is not listed, because its source is
        /// this function's own stop output.
        /// </summary>
        protected override InputSelectorParameter[] InputSelectorParametersPredecessors
        {
            get
            {
                return new[]
                {
                    SsInputSelectorParameter,
                    ResetSourceParameter,
                    SosResetSelectorParameter
                };
            }
        }

        /// <summary>
        /// Twenty-three entries: every parameter of the function except the two activate parameters
        /// and the two ready outputs.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                return new[]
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
                    SosDiagnosticOutputParameter
                };
            }
        }

        /// <summary>
        /// Gets a value indicating whether GenerateMsfAlarms checkbox is visible.
        /// </summary>
        public bool IsAlarmVisible
        {
            get
            {
                // The factory can leave either alarm parameter null, and every alarm-related
                // branch in the class tests this property first. That way both parameters are
                // touched only when both exist.
                return (GenerateMsfAlarmsParameter != null) && (SsGenerateMsfAlarmsParameter != null);
            }
        }

        /// <summary>
        /// Gets a value indicating whether GenerateMsfAlarms checkbox is checked.
        /// </summary>
        public bool IsAlarmEnabled
        {
            get
            {
                // The && short-circuit stops Value from being read when the parameters are absent.
                // Only the operating-stop value decides the result; the safe-stop alarm parameter
                // is kept as a copy of it.
                return IsAlarmVisible && GenerateMsfAlarmsParameter.Value.AsBool;
            }
        }
        #endregion

        #region INITIALISE

        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // Base initialisation runs before any parameter of this function is created.
            base.Initialise(mainViewModel);

            // Safe stop - Ss3
            SsInputSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputSelector, this, true);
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
            // The two diagnostic outputs come from GenerateDiagnosticParameter, unlike the error
            // and ready outputs, which are plain safety parameters.
            SsDiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SSsDiagnosticOutput, this, true);
            SsActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSsActivate, this, true);
            SsReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSsReady, this, true);

            // Safe operating stop - Sos4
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
            // Only the operating-stop alarm parameter is given boolean mnemonics. The safe-stop
            // one starts with the same value and is then kept equal by
            // GenerateMsfAlarmsParameter_ValueChanged.
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.HasBooleanMnemonics = true;
                SsGenerateMsfAlarmsParameter.Value = GenerateMsfAlarmsParameter.Value;
            }

            // An enabled function is activated straight away, so its handlers and links exist as
            // soon as initialisation finishes. Otherwise no handler is subscribed here.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        #endregion

        #region ACTIVATE

        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // Each += here is matched by a -= in Release and Dispose. Release has to run between
            // two Activate calls, or every handler would be attached, and so run, twice.
            ResetSourceParameter.ParameterValueChanged += OnResetSourceParameterValueChanged;
            SsZeroSpeedToleranceParameter.ParameterValueChanged += ZeroSpeedToleranceParameterValueChanged;
            // A change to stop mode or deceleration revalidates the whole function through
            // ReValidate, but only after initialisation.
            SsStopModeParameter.ParameterValueChanged += ReValidate;
            SsStopDecelerationParameter.ParameterValueChanged += ReValidate;

            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged += GenerateMsfAlarmsParameter_ValueChanged;
            }

            // These are the initialization steps that would normally
            // take place in the parameter view model for these parameters.
            SosInputSelectorParameter.Value = SsStoppedParameter.Address;
            // The link runs both ways, so each selector knows its partner. Release clears both
            // sides.
            SosInputSelectorParameter.InternalConnection = SsStoppedParameter;
            SsStoppedParameter.InternalConnection = SosInputSelectorParameter;
            // A one-time copy at activation. Later changes to the reset source reach
            // SosResetSelectorParameter through OnResetSourceParameterValueChanged.
            SosResetSelectorParameter.Value = ResetSourceParameter.Value;

            // Same pattern as the reset source: copied now, then kept in step by
            // ZeroSpeedToleranceParameterValueChanged.
            SosZeroSpeedThresholdParameter.Value = SsZeroSpeedToleranceParameter.Value;

            // The base runs last, after the links and copies are in place, so it sees the
            // synchronised values.
            base.Activate(mainViewModel);
        }

        #endregion

        #region RELEASE

        internal override void Release()
        {
            // Both sides of the link set up in Activate are cleared before the handlers are
            // removed.
            SosInputSelectorParameter.InternalConnection = null;
            SsStoppedParameter.InternalConnection = null;

            // Removing a handler that was never added is a no-op for a C# event, so Release is
            // harmless on a function that never activated.
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            SsZeroSpeedToleranceParameter.ParameterValueChanged -= ZeroSpeedToleranceParameterValueChanged;
            SsStopModeParameter.ParameterValueChanged -= ReValidate;
            SsStopDecelerationParameter.ParameterValueChanged -= ReValidate;
            // IsAlarmVisible gives the same answer here as in Activate, because both alarm
            // parameters are assigned only in Initialise.
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Release();
        }

        #endregion

        #region DISPOSE

        /// <summary>
        /// Repeats Release's unsubscriptions but leaves the internal links in place. Calling
        /// Dispose after Release only repeats no-op removals.
        /// </summary>
        public override void Dispose()
        {
            // Unregister callback from events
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

        #region VALIDATION

        /// <summary>
        /// Starts from valid, and each failed check clears the flag. The reset check is guarded
        /// along the whole null chain, so a missing main view model or system setup simply skips
        /// it.
        /// </summary>
        protected override bool AttributeValidation()
        {
            bool newStateValid = true;
            // The warning is raised only when this function's reset source holds one specific
            // value while the system reset selector holds another specific value; any other pair
            // passes.
            if (ResetSourceParameter.Value == (PValue)0.002m && _mainViewModel != null &&
                _mainViewModel.SystemSetup != null && _mainViewModel.SystemSetup.SystemResetSelectorParameter != null && 
                _mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == (PValue)0.001m)
            {
                AddWarning(string.Format(SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                newStateValid = false;
            }
            
            // The helper call comes before &&, so it always runs and adds its messages even when
            // the reset check has already failed. For example, false from the reset check and true
            // from the helper gives true && false, which is false.
            newStateValid = AddMessageForGenerateMsfAlarms(GenerateMsfAlarmsParameter, false) && newStateValid;

            return newStateValid;
        }

        #endregion
        #endregion

        #region FUNCTION REACTIONS

        #region ParameterValueChanged REACTIONS

        /// <summary>
        /// Method to run when the ResetSource parameter's value has changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Before initialisation the copy is skipped, and Activate performs it instead.
            if (IsInitialised && SosResetSelectorParameter != null)
            {
                SosResetSelectorParameter.Value = e.NewValue;
            }

            // Runs whether or not the copy happened, because the reset source value feeds the
            // system-reset check in AttributeValidation.
            ValidateActiveFunctions();
        }

        /// <summary>
        /// Method to run when any parameter's value has changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void ReValidate(object sender, ParameterValueChangedEventArgs e)
        {
            // Changes that arrive before initialisation finishes trigger no validation.
            if (IsInitialised)
            {
                RaiseFunctionVmValidate();
            }
        }

        private void ZeroSpeedToleranceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Copies the current tolerance value rather than reading the event arguments. Unlike
            // the reset handler, it has no IsInitialised guard.
            SosZeroSpeedThresholdParameter.Value = SsZeroSpeedToleranceParameter.Value;
        }


        /// <summary>
        /// Method to run when the GenerateMsfAlarms value has changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void GenerateMsfAlarmsParameter_ValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Keeps the safe-stop alarm parameter equal to the operating-stop one, as Initialise
            // set it.
            if (IsAlarmVisible)
            {
                SsGenerateMsfAlarmsParameter.Value = GenerateMsfAlarmsParameter.Value;
            }

            // Notifies bindings that IsAlarmEnabled may have changed, since it is computed from
            // GenerateMsfAlarmsParameter rather than stored.
            RaisePropertyChanged(() => IsAlarmEnabled);
            // Revalidates because AttributeValidation passes GenerateMsfAlarmsParameter to
            // AddMessageForGenerateMsfAlarms.
            ValidateActiveFunctions();
        }
        #endregion
        #endregion

    }
}
