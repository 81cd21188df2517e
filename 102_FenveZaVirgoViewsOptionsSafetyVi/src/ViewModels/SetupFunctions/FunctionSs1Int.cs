using System.Linq;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;
using FenveZa.Parameters.Values;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// Safety function SS1 - controlled stop instantaneous
    /// </summary>
    public class FunctionSs1Int : FunctionBase
    {
        #region Constants

        #region SS1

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

        #endregion

        #region STO

        private const string StoControlSelector = "StoCtrlSource";
        private const string StoForceToSafe = "StoFtsSource";
        private const string StoDiagnostics = "StoDiagnosticOut";
        private const string StoActivate = "StoActivate";

        #endregion

        #region AND10

        private const string AndOutput = "Sand10Out";
        private const string AndInputA = "Sand10InaInSource";
        private const string AndInputB = "Sand10InbInSource";
        private const string AndActivate = "Sand10Activate";

        #endregion

        #endregion

        #region Attributes

        private ISafetyParameter StoActivateParameter { get; set; }

        private ISafetyParameter SsActivateParameter { get; set; }

        private ISafetyParameter AndActivateParameter { get; set; }

        /// <summary>
        /// Gets or sets the command source parameter.
        /// </summary>
        /// <value>
        /// The command source parameter.
        /// </value>
        private InputSelectorParameter CommandSourceParameter { get; set; }

        /// <summary>
        /// Gets the force to safe parameter.
        /// </summary>
        /// <value>
        /// The force to safe parameter.
        /// </value>
        public InputSelectorParameter StoForceToSafeParameter { get; private set; }

        /// <summary>
        /// Gets the diagnostic parameter.
        /// </summary>
        /// <value>
        /// The diagnostic parameter.
        /// </value>
        public ISafetyParameter StoDiagnosticParameter { get; private set; }

        /// <summary>
        /// Gets or sets the and input A parameter.
        /// </summary>
        /// <value>
        /// The and input A parameter.
        /// </value>
        private InputSelectorParameter AndInputAParameter { get; set; }

        /// <summary>
        /// Gets or sets the and input B parameter.
        /// </summary>
        /// <value>
        /// The and input B parameter.
        /// </value>
        private InputSelectorParameter AndInputBParameter { get; set; }

        /// <summary>
        /// Gets or sets the and output parameter.
        /// </summary>
        /// <value>
        /// The and output parameter.
        /// </value>
        private OutputSelectorParameter AndOutputParameter { get; set; }

        /// <summary>
        /// Gets the input selector parameter.
        /// </summary>
        /// <value>
        /// The input selector parameter.
        /// </value>
        public InputSelectorParameter InputSelectorParameter { get; private set; }

        /// <summary>
        /// Gets the reset source parameter.
        /// </summary>
        /// <value>
        /// The reset source parameter.
        /// </value>
        public InputSelectorParameter ResetSourceParameter { get; private set; }

        /// <summary>
        /// Gets the stopped parameter.
        /// </summary>
        /// <value>
        /// The stopped parameter.
        /// </value>
        public OutputSelectorParameter StoppedParameter { get; private set; }

        /// <summary>
        /// Gets the stop request parameter.
        /// </summary>
        /// <value>
        /// The stop request parameter.
        /// </value>
        public OutputSelectorParameter StopRequestParameter { get; private set; }

        /// <summary>
        /// Gets the stop mode parameter.
        /// </summary>
        /// <value>
        /// The stop mode parameter.
        /// </value>
        public ISafetyParameter StopModeParameter { get; private set; }

        /// <summary>
        /// Gets the speed control tolerance parameter.
        /// </summary>
        /// <value>
        /// The speed control tolerance parameter.
        /// </value>
        public ISafetyParameter SpeedControlToleranceParameter { get; private set; }

        /// <summary>
        /// Gets the stop deceleration parameter.
        /// </summary>
        /// <value>
        /// The stop deceleration parameter.
        /// </value>
        public ISafetyParameter StopDecelerationParameter { get; private set; }

        /// <summary>
        /// Gets the stop dwell time parameter.
        /// </summary>
        /// <value>
        /// The stop dwell time parameter.
        /// </value>
        public ISafetyParameter StopDwellTimeParameter { get; private set; }

        /// <summary>
        /// Gets the stop time parameter.
        /// </summary>
        /// <value>
        /// The stop time parameter.
        /// </value>
        public ISafetyParameter StopTimeParameter { get; private set; }

        /// <summary>
        /// Gets the zero tolerance parameter.
        /// </summary>
        /// <value>
        /// The zero tolerance parameter.
        /// </value>
        public ISafetyParameter ZeroToleranceParameter { get; private set; }

        /// <summary>
        /// Gets the generate MSF alarms parameter.
        /// </summary>
        /// <value>
        /// The generate MSF alarms parameter.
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
        /// Gets the ready parameter.
        /// </summary>
        /// <value>
        /// The ready parameter.
        /// </value>
        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionSs1Int"/> class.
        /// </summary>
        /// <param name="functionTemplate">The function template.</param>
        /// <param name="functionNumber">The function number.</param>
        public FunctionSs1Int(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        #endregion

        #region Methods

        #region Initialise

        /// <summary>
        /// Initialises this instance.
        /// </summary>
        /// <param name="mainViewModel">The view model (passed through again because it might be null if called by constructor).</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);
            StoActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(StoActivate, this, true);
            CommandSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(StoControlSelector,
                                                                                                   this, true);
            StoForceToSafeParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(StoForceToSafe, this,
                                                                                                    true);
            StoDiagnosticParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(StoDiagnostics, this, true);
            AndActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(AndActivate, this, true);
            AndInputAParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(AndInputA, this, true);
            AndInputBParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(AndInputB, this, true);
            AndOutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(AndOutput, this, true);
            SsActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SsActivate, this, true);
            InputSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputSelector, this, true);
            ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SResetSelector, this, true);
            StoppedParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SStopped, this, true);
            StopRequestParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SStopRequest, this, true);
            StopModeParameter = mainViewModel.ParameterFactory.GenerateEnumRadioParameter(SStopMode, this, null, true);
            StopDecelerationParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopDeceleration, this,
                                                                                               true);
            StopDwellTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopDwellTime, this, true);
            StopTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopTime, this, true);
            ZeroToleranceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SZeroTolerance, this, true);
            SpeedControlToleranceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSpeedControlTolerance, this, true);
            ErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SErrorOutput, this, true);
            DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SDiagnosticOutput, this, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SReady, this, true);
            GenerateMsfAlarmsParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SGenerateMsfAlarms, this, true);
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.HasBooleanMnemonics = true;
            }
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        #endregion

        #region Activate/Release

        /// <summary>
        /// Activates this instance.
        /// </summary>
        /// <param name="mainViewModel">The view model (passed through again because it might be null if called by constructor).</param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            ResetSourceParameter.ParameterValueChanged += OnResetSourceParameterValueChanged;
            StopModeParameter.ParameterValueChanged += ReValidate;
            StopDecelerationParameter.ParameterValueChanged += ReValidate;
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged += GenerateMsfAlarmsParameter_ValueChanged;
            }
            if (IsStoEnabled)
            {
                // When the command source already points at the AND output (wiring left from an
                // earlier activation), copying it would make input A feed from its own output, so
                // the user's original STO source is kept in input A only when it is something
                // else.
                if (CommandSourceParameter.Value != AndOutputParameter.Address)
                {
                    AndInputAParameter.Value = CommandSourceParameter.Value;
                }
                // The STO command source is taken off the function's input list and replaced by
                // AND input A, which carries its caption and tooltip, so the user still edits "the
                // STO source" while STO is really driven by the AND output.
                RemoveInput(CommandSourceParameter);
                // With STO enabled, STO is commanded by the AND of the user's source (input A) and
                // this function's stopped output (input B); either one can trigger safe torque
                // off.
                CommandSourceParameter.Value = AndOutputParameter.Address;
                // Internal connections are set in both directions so each end of a link knows its
                // partner; Release clears both ends and must stay symmetric with this.
                CommandSourceParameter.InternalConnection = AndOutputParameter;
                AndOutputParameter.InternalConnection = CommandSourceParameter;
                AndInputBParameter.Value = StoppedParameter.Address;
                AndInputBParameter.InternalConnection = StoppedParameter;
                StoppedParameter.InternalConnection = AndInputBParameter;
                // Setting the AND activate value to 1 makes IsStoEnabled keep returning true while
                // this function is active, because it needs the SS activate value to equal the AND
                // activate value.
                AndActivateParameter.Value = (PValue)1m;
                AndInputAParameter.OverrideCaption = CommandSourceParameter.Caption;
                AndInputAParameter.OverrideToolTip = CommandSourceParameter.ToolTip;
                AddInput(AndInputAParameter);
            }
            else
            {
                // Without the AND block, STO is driven directly by the stopped output, and
                // force-to-safe goes back to its default so nothing else can command STO.
                CommandSourceParameter.Value = StoppedParameter.Address;
                CommandSourceParameter.InternalConnection = StoppedParameter;
                StoppedParameter.InternalConnection = CommandSourceParameter;                
                StoForceToSafeParameter.DefaultValue();
                
                // Override context from StoActivate to STO Function
                CommandSourceParameter.Context = this;
                StoForceToSafeParameter.Context = this;
                StoActivateParameter.Context = this;
            }
            SsActivateParameter.Context = this;
            StoppedParameter.Context = this;
            // Base activation runs last so that any work it does on the parameter lists sees the
            // wiring and contexts set above.
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Releases this instance.
        /// </summary>
        internal override void Release()
        {
            // Both flags are captured before anything changes, because base.Release and the value
            // writes below can alter the activate values that IsStoEnabled and IsEnabled read.
            bool stoEnabled = IsStoEnabled;
            bool ssEnabled = IsEnabled;            
            // It is necessary to unsubscribe from any events here because we will set values on CRTC-section parameters,
            // and don't want to trigger validation while we are doing so
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            StopModeParameter.ParameterValueChanged -= ReValidate;
            StopDecelerationParameter.ParameterValueChanged -= ReValidate;
            if (IsAlarmVisible)
            {
                GenerateMsfAlarmsParameter.ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }
            // Base release runs before the wiring is undone, with the handlers already detached,
            // so none of the writes below triggers revalidation.
            base.Release();
            if (ssEnabled)
            {
                if (stoEnabled)
                {
                    // Restores the user's original STO source saved in AND input A during
                    // Activate. This branch must reverse every step of the STO-enabled Activate
                    // path, including the input-list swap.
                    CommandSourceParameter.Value = AndInputAParameter.Value;
                    CommandSourceParameter.InternalConnection = null;
                    AndOutputParameter.InternalConnection = null;
                    AddInput(CommandSourceParameter);
                    RemoveInput(AndInputAParameter);
                    AndInputBParameter.DefaultValue();
                    AndInputBParameter.InternalConnection = null;
                    StoppedParameter.InternalConnection = null;
                    AndInputAParameter.OverrideCaption = string.Empty;
                    AndInputAParameter.OverrideToolTip = string.Empty;
                    // Clearing the AND activate value breaks the equality IsStoEnabled depends on,
                    // returning the AND block to its unused state.
                    AndActivateParameter.Value = (PValue)0m;
                    
                    // Reinstate context from StoActivate
                    CommandSourceParameter.Context = AndActivateParameter.Context;
                    StoForceToSafeParameter.Context = AndActivateParameter.Context;
                    StoActivateParameter.Context = AndActivateParameter.Context;

                }
                else
                {
                    // In the STO-disabled path the command source held the stopped output's
                    // address, so it goes back to its default instead of a saved user value.
                    CommandSourceParameter.DefaultValue();
                    CommandSourceParameter.InternalConnection = null;
                    StoppedParameter.InternalConnection = null;

                    // Reinstate context from StoActivate
                    CommandSourceParameter.Context = AndActivateParameter.Context;
                    StoForceToSafeParameter.Context = AndActivateParameter.Context;
                    StoActivateParameter.Context = AndActivateParameter.Context;
                }
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            // This detach list mirrors the subscriptions in Activate. Any handler added there must
            // also be removed here and in Release, or the parameters keep this instance alive and
            // keep firing it.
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

        #endregion

        /// <summary>
        /// The logger
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #region Validation

        #region Overrides of FunctionBase

        /// <summary>
        /// Function specific attribute validation.
        /// </summary>
        /// <returns>True if everything is ok</returns>
        protected override bool AttributeValidation()
        {
            bool isOk = true;
            // A warning is raised when the reset source is set to the code 0.002 while the system
            // reset selector is set to 0.001; the message text says the system reset is disabled
            // and the function reset is in use. The null checks allow validation to run before the
            // main view model or system setup exists.
            if (ResetSourceParameter.Value == (PValue)0.002m
                && _mainViewModel != null
                && _mainViewModel.SystemSetup != null
                && _mainViewModel.SystemSetup.SystemResetSelectorParameter != null
                && _mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == (PValue)0.001m)
            {
                AddWarning(string.Format(SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                isOk = false;
            }
            // The MSF alarm check always runs, even when the reset check has already failed, so
            // all messages are shown together; its result is combined with the earlier result, not
            // allowed to overwrite it.
            isOk = AddMessageForGenerateMsfAlarms(GenerateMsfAlarmsParameter, true) && isOk;
            return isOk;
        }

        #endregion

        #endregion

        #region Properties

        #region Overrides of FunctionBase

        /// <summary>
        /// Defines when a function should be considered to be enabled
        /// </summary>
        protected override bool IsEnabled
        {
            // The function counts as enabled only when both the STO activate and SS activate
            // values are true. If either parameter is missing, as before Initialise, it counts as
            // disabled.
            get
            {
                bool isEnabled = false;
                if (StoActivateParameter != null && SsActivateParameter != null)
                {
                    if (StoActivateParameter.Value.AsBool)
                    {
                        if (SsActivateParameter.Value.AsBool)
                        {
                            isEnabled = true;
                        }
                    }
                }
                return isEnabled;
            }
        }

        /// <summary>
        /// True when STO is active and the SS and AND activate values are equal. Activate sets the
        /// AND value to 1 and Release sets it to 0, so this reflects whether this function
        /// currently owns the AND wiring.
        /// </summary>
        private bool IsStoEnabled
        {
            get
            {
                bool isEnabled = false;
                if (StoActivateParameter != null && SsActivateParameter != null && AndActivateParameter != null)
                {
                    if (StoActivateParameter.Value.AsBool)
                    {
                        if (SsActivateParameter.Value.AsBool == AndActivateParameter.Value.AsBool)
                        {
                            isEnabled = true;
                        }
                    }
                }
                return isEnabled;
            }
        }

        internal override bool IsAlarmSensitive
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the activate parameters.
        /// </summary>
        /// <value>
        /// The activate parameters.
        /// </value>
        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                if (IsStoEnabled)
                {
                    // When the AND wiring is in use, STO activation is left out of this function's
                    // activate parameters.
                    return new ISafetyParameter[] { SsActivateParameter };
                }
                return new ISafetyParameter[] { SsActivateParameter, StoActivateParameter };
            }
        }

        protected override ISafetyParameter[] ActivateParametersInstanceCodes
        {
            get
            {
                // Only the SS activate value identifies this function instance, whether or not the
                // AND block is in use.
                return new ISafetyParameter[] { SsActivateParameter };
            }
        }

        /// <summary>
        /// Gets the attribute parameters.
        /// </summary>
        /// <value>
        /// The attribute parameters.
        /// </value>
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                return new ISafetyParameter[]
                              {
                                  StopModeParameter,
                                  StopDecelerationParameter,
                                  StopDwellTimeParameter,
                                  StopTimeParameter,
                                  ZeroToleranceParameter,                                 
                                  SpeedControlToleranceParameter,
                                  GenerateMsfAlarmsParameter
                              };
            }
        }

        /// <summary>
        /// Gets the miscellaneous parameters.
        /// </summary>
        /// <value>
        /// The miscellaneous parameters.
        /// </value>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                if (IsStoEnabled)
                {
                    // The command source is hidden from the miscellaneous list when STO is
                    // enabled, because AND input A takes its place as the editable input.
                    return new ISafetyParameter[] { ErrorOutputParameter, DiagnosticOutputParameter, ReadyParameter };
                }
                return new ISafetyParameter[]
                                            {
                                                ErrorOutputParameter,
                                                DiagnosticOutputParameter,
                                                ReadyParameter,
                                                CommandSourceParameter
                                            };
            }
        }

        /// <summary>
        /// Gets the input selector parameters.
        /// </summary>
        /// <value>
        /// The input selector parameters.
        /// </value>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                return new InputSelectorParameter[] {InputSelectorParameter, ResetSourceParameter};
            }
        }

        /// <summary>
        /// Gets the output selector parameters.
        /// </summary>
        /// <value>
        /// The output selector parameters.
        /// </value>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                return new OutputSelectorParameter[]
                              {
                                  StoppedParameter,                                  
                                  StopRequestParameter,                                  
                              };
            }
        }

        /// <summary>
        /// Gets the output parameters used for validation.
        /// </summary>
        /// <value>
        /// The output parameters used for validation.
        /// </value>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            // Null means no outputs of this function go through output validation.
            get { return null; }
        }

        /// <summary>
        /// Gets the output parameters used for connection operations.
        /// </summary>
        /// <value>
        /// The output parameters used for connection operations.
        /// </value>
        protected override OutputSelectorParameter[] OutputSelectorParametersCanConnect
        {
            get
            {
                return new OutputSelectorParameter[]
                              {
                                  StoppedParameter,                                  
                                  StopRequestParameter,                                  
                              };
            }
        }

        /// <summary>
        /// Gets the diagnostics parameters.
        /// </summary>
        /// <value>
        /// The diagnostics parameters.
        /// </value>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // With STO enabled, the AND block inputs and output are included in diagnostics,
                // so the full chain from the user source to STO can be traced.
                if (IsStoEnabled)
                {
                    return new ISafetyParameter[]
                                   {
                                       InputSelectorParameter,
                                       ResetSourceParameter,
                                       AndInputAParameter,
                                       AndInputBParameter,
                                       AndOutputParameter,
                                       CommandSourceParameter,
                                       StoForceToSafeParameter,
                                       StoppedParameter,
                                       StopRequestParameter,
                                       StopModeParameter,
                                       StopDecelerationParameter,
                                       StopDwellTimeParameter,
                                       StopTimeParameter,
                                       ZeroToleranceParameter,                                       
                                       SpeedControlToleranceParameter,
                                       GenerateMsfAlarmsParameter,
                                       ErrorOutputParameter,
                                       DiagnosticOutputParameter,
                                       StoDiagnosticParameter,                                      
                                   };
                }
                return new ISafetyParameter[]
                               {
                                   InputSelectorParameter,
                                   ResetSourceParameter,
                                   StoppedParameter,
                                   StopRequestParameter,
                                   CommandSourceParameter,
                                   StoForceToSafeParameter,
                                   StopModeParameter,
                                   StopDecelerationParameter,
                                   StopDwellTimeParameter,
                                   StopTimeParameter,
                                   ZeroToleranceParameter,
                                   SpeedControlToleranceParameter,
                                   GenerateMsfAlarmsParameter,
                                   ErrorOutputParameter,
                                   DiagnosticOutputParameter,
                                   StoDiagnosticParameter,
                               };
            }
        }

        public bool IsAlarmVisible
        {
            // The alarm parameter is optional; the factory may return null, and every
            // alarm-related subscription and check is gated on this property.
            get { return GenerateMsfAlarmsParameter != null; }
        }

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

        #endregion

        #endregion

        #region Event Handling

        /// <summary>
        /// Called when [reset source value changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="FenveZa.Virgo.Views.Options.OptionViewCommon.Events.ParameterValueChangedEventArgs"/> instance containing the event data.</param>
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // The reset source takes part in a check that spans functions (see
            // AttributeValidation), so all active functions are revalidated, not only this one.
            ValidateActiveFunctions();
        }

        private void ReValidate(object sender, ParameterValueChangedEventArgs e)
        {
            // Changes that happen during Initialise, before initialisation has finished, are
            // ignored so that building the parameters does not trigger validation.
            if (IsInitialised)
            {
                RaiseFunctionVmValidate();
            }
        }

        private void GenerateMsfAlarmsParameter_ValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Updates bindings on IsAlarmEnabled first, then revalidates every function, because
            // the MSF alarm message depends on the current value.
            RaisePropertyChanged(() => IsAlarmEnabled);
            ValidateActiveFunctions();
        }

        #endregion Event Handling

    }
}
