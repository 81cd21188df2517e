/*
 * Builds this function's safety parameters from the main view model's parameter factory, looking
 * each one up by a constant name, and wires them to one another when the function is activated.
 * Initialise must run first: it creates every parameter and calls Activate only when the function
 * is enabled. Activate chooses between two wirings. When IsStoEnabled holds, the command source is
 * routed through an AND block whose second input is tied to the stopped output; otherwise the
 * command source is tied straight to the stopped output. Release undoes whichever wiring was
 * chosen, and the change handlers trigger revalidation.
 */
using System.Windows;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;
using static NLog.LogManager;
namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    public class FunctionSs1Int : FunctionBase
    {
		#region Logger

		/// <summary>
		/// The new modifier hides the base class logger with one created for this class, so entries
		/// written through this field carry this class's name.
		/// </summary>
		private static new readonly Logger Logger = GetCurrentClassLogger();
		#endregion

        #region Constant Strings

        /// <summary>
        /// Each name below is a key passed to the parameter factory in Initialise; changing a
        /// string changes which parameter the property is bound to.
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

        /// <summary>
        /// These keys feed the command source, force-to-safe, diagnostic and activate parameters
        /// that Activate and Release rewire.
        /// </summary>
        private const string StoControlSelector = "StoCtrlSource";
        private const string StoForceToSafe = "StoFtsSource";
        private const string StoDiagnostics = "StoDiagnosticOut";
        private const string StoActivate = "StoActivate";

        /// <summary>
        /// These keys give the AND block. When IsStoEnabled holds, its output drives the command
        /// source, input A keeps the user's chosen command source and input B is tied to the
        /// stopped output.
        /// </summary>
        private const string AndOutput = "Sand10Out";
        private const string AndInputA = "Sand10InaInSource";
        private const string AndInputB = "Sand10InbInSource";
        private const string AndActivate = "Sand10Activate";

        #endregion

        #region Fields

        /// <summary>
        /// These three activate flags drive IsEnabled and IsStoEnabled. They stay null until
        /// Initialise runs, which is why those properties check for null first.
        /// </summary>
        private ISafetyParameter StoActivateParameter { get; set; }      
        private ISafetyParameter SsActivateParameter { get; set; }              
        private ISafetyParameter AndActivateParameter { get; set; }        
        /// <summary>
        /// Assigned directly in Initialise and read through CommandSourceParameter everywhere else.
        /// </summary>
        private InputSelectorParameter _commandSourceParameter;   

        #endregion

        #region Properties       

        /// <summary>
        /// Hold the external input address
        /// </summary>
        private InputSelectorParameter CommandSourceParameter
        {
            get => _commandSourceParameter;
            set => _commandSourceParameter=value;
        }      

        public InputSelectorParameter StoForceToSafeParameter { get; private set; }      
        public ISafetyParameter StoDiagnosticParameter { get; private set; }      
        private InputSelectorParameter AndInputAParameter { get; set; }      
        private InputSelectorParameter AndInputBParameter { get; set; }      
        private OutputSelectorParameter AndOutputParameter { get; set; }    


        public InputSelectorParameter InputSelectorParameter { get; private set; }

        public InputSelectorParameter ResetSourceParameter { get; private set; }

        public OutputSelectorParameter StoppedParameter { get; private set; }

        public OutputSelectorParameter StopRequestParameter { get; private set; }

        public ISafetyParameter StopModeParameter { get; private set; }

        public ISafetyParameter SpeedControlToleranceParameter { get; private set; }

        public ISafetyParameter StopDecelerationParameter { get; private set; }

        public ISafetyParameter StopDwellTimeParameter { get; private set; }

        public ISafetyParameter StopTimeParameter { get; private set; }

        public ISafetyParameter ZeroToleranceParameter { get; private set; }

        // Parameters for the MSF alarm generation flag, error output and diagnostic output
        public ISafetyParameter GenerateMsfAlarmsParameter { get; private set; }

        public ISafetyParameter ErrorOutputParameter { get; private set; }

        public ISafetyParameter DiagnosticOutputParameter { get; private set; }

        public ISafetyParameter ReadyParameter { get; private set; }

        /// <summary>
        /// True only when the factory returned a parameter for the alarm flag. Every use of
        /// GenerateMsfAlarmsParameter in this class is guarded by this check rather than assuming
        /// the parameter exists.
        /// </summary>
        public bool IsAlarmVisible
        {
            get { return GenerateMsfAlarmsParameter != null; }
        }

        /// <summary>
        /// Returns false instead of dereferencing a missing parameter, so a binding to this
        /// property still gets a value when the alarm flag is absent.
        /// </summary>
        public bool IsAlarmEnabled
        {
            get
            {
                if (IsAlarmVisible)
                {
                    return ((IParameter)GenerateMsfAlarmsParameter).Value.AsBool;
                }
                return false;
            }
        }

        /// <summary>
        /// True only when all three activate parameters exist, the Sto activate flag is set, and
        /// the Ss and And activate flags are equal. For example, Sto=1, Ss=1, And=0 gives false,
        /// while Sto=1, Ss=1, And=1 gives true. Activate sets And to 1 and Release sets it back to
        /// 0, so the result can change across those calls.
        /// </summary>
        private bool IsStoEnabled
        {
            get
            {
                bool isStoEnabled = false;
                if (StoActivateParameter != null && SsActivateParameter != null && AndActivateParameter != null)
                {
                    if (((IParameter)StoActivateParameter).Value.AsBool)
                    {
                        if (((IParameter)SsActivateParameter).Value.AsBool == ((IParameter)AndActivateParameter).Value.AsBool)
                        {
                            isStoEnabled = true;
                        }
                    }
                }
                return isStoEnabled;
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Only passes the arguments on to the base constructor. Every parameter property stays
        /// null until Initialise is called.
        /// </summary>
        public FunctionSs1Int(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {            
        }
         
        #endregion

        #region Overrides

        ///<inheritdoc/>       
        internal override void Initialise(ViewModels.Setup.SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);

            // Every factory call passes this function as the owner along with true. The constant
            // name selects which parameter comes back.
            StoActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(StoActivate, this, true);            

            _commandSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(StoControlSelector, this, true);
            StoForceToSafeParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(StoForceToSafe, this, true);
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
            // Unlike the other factory calls, the radio-button enum generator takes an extra
            // argument, which is passed as null here.
            StopModeParameter = mainViewModel.ParameterFactory.GenerateEnumRadioParameter(SStopMode, this, null, true);
            StopDecelerationParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopDeceleration, this, true);
            StopDwellTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopDwellTime, this, true);
            StopTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SStopTime, this, true);
            ZeroToleranceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SZeroTolerance, this, true);
            SpeedControlToleranceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SSpeedControlTolerance, this, true);
            ErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SErrorOutput, this, true);
            DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SDiagnosticOutput, this, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SReady, this, true);
            GenerateMsfAlarmsParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SGenerateMsfAlarms, this, true);

            // This parameter has boolean mnemonics.
            if (IsAlarmVisible)
            {
                // Set only when the parameter exists, because the factory result is not assumed to
                // be present.
                GenerateMsfAlarmsParameter.HasBooleanMnemonics = true;
            }

            // Activation happens only when both the Sto and Ss activate flags are set. Otherwise
            // no handlers are attached and no wiring is done until Activate is called from
            // elsewhere.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        ///<inheritdoc/>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // Release and Dispose detach exactly these handlers. Any handler added here needs a
            // matching removal in both of them.
            ResetSourceParameter.ParameterValueChanged += OnResetSourceParameterValueChanged;
            ((ICachedToolParameter)StopModeParameter).ParameterValueChanged += ReValidate;
            ((ICachedToolParameter)StopDecelerationParameter).ParameterValueChanged += ReValidate;
            if (IsAlarmVisible)
            {
                ((ICachedToolParameter)GenerateMsfAlarmsParameter).ParameterValueChanged += GenerateMsfAlarmsParameter_ValueChanged;
            }

            // This branch inserts the AND block between the command source and the stopped output;
            // the else branch links them directly.
            if (IsStoEnabled)
            {
                // Copies the user's source into input A unless the command source already points
                // at the AND output. Without this check, a second Activate call would set input A
                // to the AND block's own output address.
                if (CommandSourceParameter.Value != AndOutputParameter.Address)
                {
                    AndInputAParameter.Value = CommandSourceParameter.Value;
                }
                // The command source leaves the input list before being re-pointed, and AddInput
                // below puts input A in its place. As a result, only one of the two appears as an
                // input.
                RemoveInput(CommandSourceParameter);
                CommandSourceParameter.Value = AndOutputParameter.Address;
                CommandSourceParameter.InternalConnection = AndOutputParameter;
                // Each connection is set on both ends so that either parameter can find its
                // partner, and Release clears both ends again.
                AndOutputParameter.InternalConnection = CommandSourceParameter;
                AndInputBParameter.Value = StoppedParameter.Address;
                AndInputBParameter.InternalConnection = StoppedParameter;
                StoppedParameter.InternalConnection = AndInputBParameter;
                ((IParameter)AndActivateParameter).Value = (PValue)1m;
                // Input A takes over the command source's caption and tooltip, so the user sees
                // the same label on the input they now edit. Release clears these overrides.
                AndInputAParameter.OverrideCaption = CommandSourceParameter.Caption;
                AndInputAParameter.OverrideToolTip = CommandSourceParameter.ToolTip;
                AddInput(AndInputAParameter);
            }
            else
            {
                // In the direct wiring, the command source takes the stopped output's address, and
                // force-to-safe is returned to its default value.
                CommandSourceParameter.Value = StoppedParameter.Address;
                CommandSourceParameter.InternalConnection = StoppedParameter;
                StoppedParameter.InternalConnection = CommandSourceParameter;
                StoForceToSafeParameter.DefaultValue();
                // Gives this function the context of the Sto parameters while it is active.
                // Release hands the context back to the one held by AndActivateParameter.
                CommandSourceParameter.Context = this;
                StoForceToSafeParameter.Context = this;
                StoActivateParameter.Context = this;
            }

            // Both branches claim these two parameters. The base activation runs last, after all
            // the wiring is in place.
            SsActivateParameter.Context = this;
            StoppedParameter.Context = this;
            base.Activate(mainViewModel);
        }

        ///<inheritdoc/>
        internal override void Release()
        {
            // Both flags are captured before anything changes. The Sto branch below sets And
            // activate to 0, which would make IsStoEnabled report differently, so the undo follows
            // the wiring that Activate chose.
            bool wasStoEnabled = IsStoEnabled;
            bool wasEnabled = IsEnabled;

            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            ((ICachedToolParameter)StopModeParameter).ParameterValueChanged -= ReValidate;
            ((ICachedToolParameter)StopDecelerationParameter).ParameterValueChanged -= ReValidate;
            if (IsAlarmVisible)
            {
                ((ICachedToolParameter)GenerateMsfAlarmsParameter).ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }

            base.Release();

            // If the function was not enabled at entry, only the handlers are detached and the
            // parameter wiring is left as it is.
            if (wasEnabled)
            {
                if (wasStoEnabled)
                {
                    // The reverse of Activate: the command source gets back the value kept in
                    // input A, and input A leaves the input list while the command source returns
                    // to it.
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
                    ((IParameter)AndActivateParameter).Value = (PValue)0m;
                    CommandSourceParameter.Context = AndActivateParameter.Context;
                    StoForceToSafeParameter.Context = AndActivateParameter.Context;
                    StoActivateParameter.Context = AndActivateParameter.Context;
                    return;
                }

                // Undoes the direct wiring by resetting the command source to its default and
                // clearing the links on both ends.
                CommandSourceParameter.DefaultValue();
                CommandSourceParameter.InternalConnection = null;
                StoppedParameter.InternalConnection = null;
                CommandSourceParameter.Context = AndActivateParameter.Context;
                StoForceToSafeParameter.Context = AndActivateParameter.Context;
                StoActivateParameter.Context = AndActivateParameter.Context;
            }
        }

        ///<inheritdoc/>
        public override void Dispose()
        {
            // Detaches the same handlers as Release, but leaves the parameter values and
            // connections untouched.
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            ((ICachedToolParameter)StopModeParameter).ParameterValueChanged -= ReValidate;
            ((ICachedToolParameter)StopDecelerationParameter).ParameterValueChanged -= ReValidate;
            if (IsAlarmVisible)
            {
                ((ICachedToolParameter)GenerateMsfAlarmsParameter).ParameterValueChanged -= GenerateMsfAlarmsParameter_ValueChanged;
            }
            base.Dispose();
        }

        ///<inheritdoc/>
        protected override bool AttributeValidation()
        {
            bool isValid = true;

            // Adds the warning when the reset source holds 0.002 and the system reset selector
            // holds 0.001. The null checks make the test false, rather than throwing, when the
            // view model or system setup is not yet available.
            if (ResetSourceParameter.Value == (PValue)0.002m
                && _mainViewModel != null
                && _mainViewModel.SystemSetup != null
                && _mainViewModel.SystemSetup.SystemResetSelectorParameter != null
                && _mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == (PValue)0.001m)
            {
                AddWarning(string.Format(SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                isValid = false;
            }

            // The non-short-circuit & ensures the alarm-flag check always runs and adds its
            // message. For example, if isValid is already false and the call returns true, the
            // result stays false but the message is still produced.
            isValid = AddMessageForGenerateMsfAlarms(GenerateMsfAlarmsParameter, true) & isValid;
            return isValid;
        }

        ///<inheritdoc/>
        protected override bool IsEnabled
        {
            // Requires the Sto and Ss activate flags to be set. Unlike IsStoEnabled, the And
            // activate flag is not considered here.
            get
            {
                bool isEnabled = false;
                if (StoActivateParameter != null && SsActivateParameter != null)
                {
                    if (((IParameter)StoActivateParameter).Value.AsBool)
                    {
                        if (((IParameter)SsActivateParameter).Value.AsBool)
                        {
                            isEnabled = true;
                        }
                    }
                }
                return isEnabled;
            }
        }

        ///<inheritdoc/>
        internal override bool IsAlarmSensitive
        {
            // This function always reports itself as alarm sensitive, whatever its parameter
            // values.
            get { return true; }
        }

        ///<inheritdoc/>
        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                // While the AND routing is active, only the Ss activate flag is offered. Otherwise
                // the Sto activate flag is included as well.
                if (IsStoEnabled)
                {
                    return new ISafetyParameter[] { SsActivateParameter };
                }
                return new ISafetyParameter[] { SsActivateParameter, StoActivateParameter };
            }
        }

        ///<inheritdoc/>
        protected override ISafetyParameter[] ActivateParametersInstanceCodes
        {
            // Only the Ss activate flag is given for instance codes, regardless of the routing.
            get { return new ISafetyParameter[] { SsActivateParameter }; }
        }

        ///<inheritdoc/>
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                return new ISafetyParameter[]
                {
                    StopModeParameter, StopDecelerationParameter, StopDwellTimeParameter, StopTimeParameter,
                    ZeroToleranceParameter, SpeedControlToleranceParameter, GenerateMsfAlarmsParameter
                };
            }
        }

        ///<inheritdoc/>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                // The command source appears among the miscellaneous parameters only in the direct
                // wiring. In the AND routing, input A takes its place in the input list.
                if (IsStoEnabled)
                {
                    return new ISafetyParameter[] { ErrorOutputParameter, DiagnosticOutputParameter, ReadyParameter };
                }
                return new ISafetyParameter[] { ErrorOutputParameter, DiagnosticOutputParameter, ReadyParameter, CommandSourceParameter };
            }
        }

        ///<inheritdoc/>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            // Only the input selector and the reset source are exposed as inputs. The command
            // source and the AND inputs are handled through AddInput and RemoveInput instead.
            get { return new InputSelectorParameter[] { InputSelectorParameter, ResetSourceParameter }; }
        }

        ///<inheritdoc/>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            // The stopped and stop-request outputs are the ones other functions can select.
            get { return new OutputSelectorParameter[] { StoppedParameter, StopRequestParameter }; }
        }

        ///<inheritdoc/>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get { return null; }
        }

        ///<inheritdoc/>
        protected override OutputSelectorParameter[] OutputSelectorParametersCanConnect
        {
            get { return new OutputSelectorParameter[] { StoppedParameter, StopRequestParameter }; }
        }

        ///<inheritdoc/>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // The AND routing lists the AND block's two inputs and its output along with
                // everything else. The direct wiring omits them and uses a different order.
                if (IsStoEnabled)
                {
                    return new ISafetyParameter[]
                    {
                        InputSelectorParameter, ResetSourceParameter, AndInputAParameter, AndInputBParameter, AndOutputParameter,
                        CommandSourceParameter, StoForceToSafeParameter, StoppedParameter, StopRequestParameter, StopModeParameter,
                        StopDecelerationParameter, StopDwellTimeParameter, StopTimeParameter, ZeroToleranceParameter,
                        SpeedControlToleranceParameter, GenerateMsfAlarmsParameter, ErrorOutputParameter, DiagnosticOutputParameter,
                        StoDiagnosticParameter
                    };
                }
                return new ISafetyParameter[]
                {
                    InputSelectorParameter, ResetSourceParameter, StoppedParameter, StopRequestParameter, CommandSourceParameter,
                    StoForceToSafeParameter, StopModeParameter, StopDecelerationParameter, StopDwellTimeParameter, StopTimeParameter,
                    ZeroToleranceParameter, SpeedControlToleranceParameter, GenerateMsfAlarmsParameter, ErrorOutputParameter,
                    DiagnosticOutputParameter, StoDiagnosticParameter
                };
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// AttributeValidation reads the reset source value, so a change to it re-runs validation
        /// of the active functions.
        /// </summary>
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            ValidateActiveFunctions();
        }

        /// <summary>
        /// Skipped until the function is initialised, so value changes made during setup raise no
        /// validation request.
        /// </summary>
        private void ReValidate(object sender, ParameterValueChangedEventArgs e)
        {
            if (IsInitialised)
            {
                RaiseFunctionVmValidate();
            }
        }

        /// <summary>
        /// Notifies bindings of IsAlarmEnabled, which reads this flag. It then revalidates, because
        /// AttributeValidation adds a message based on the same parameter.
        /// </summary>
        private void GenerateMsfAlarmsParameter_ValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            RaisePropertyChanged(() => IsAlarmEnabled);
            ValidateActiveFunctions();
        }

        #endregion
    }           
}
