/*
 * Describes a safety function with two button inputs and a reset source that drive one demand
 * output. Its restart delay and auto-reset attributes, and its error, diagnostic and ready
 * outputs, complete the set. Initialise creates all ten parameters from fixed names through the
 * main view model's parameter factory, then calls Activate if the function is enabled. Activate
 * marks auto-reset as boolean and subscribes to changes of the reset source and of auto-reset;
 * Release and Dispose remove those handlers. Either change triggers ValidateActiveFunctions, and
 * AttributeValidation flags reset-source values that conflict with the auto-reset setting or with
 * the system reset selector.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    ///——————————————————————————————————————————————————————————————————————————
    ///
    /// <summary>
    ///     Services a Stohc Par, Safety Function.
    /// </summary>
    ///
    ///——————————————————————————————————————————————————————————————————————————
    public class FunctionSthc3 : FunctionBase
    {
        /// <summary>
        ///     Safety Function Param Constants
        /// </summary>
        private const string SActivate = "SthciiiActivate";
        /// <summary>
        /// Each name goes unchanged to the parameter factory; the two button inputs and the reset
        /// source all become input selectors.
        /// </summary>
        private const string SButton1Input = "SthciiiButton1InSource";
        private const string SButton2Input = "SthciiiButton2InSource";
        private const string SOutput = "SthciiiDemandOut";
        private const string SReset = "SthciiiResetInSource";
        private const string SRestartDelayTime = "SthciiiRestartDelayTime";
        private const string SAutoReset = "SthciiiAutoReset";
        private const string SError = "SthciiiErrorOut";
        private const string SDiagnostics = "SthciiiDiagnosticOut";
        private const string SReady = "SthciiiReadyOut";

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #region properties

        #region safety paramters

        // Active
        public ISafetyParameter ActivateParameter { get; private set; }

        // Inputs
        public InputSelectorParameter Input1SelectorParameter { get; private set; }
        public InputSelectorParameter Input2SelectorParameter { get; private set; }
        /// <summary>
        /// The reset source is both an ordinary input selector and the value AttributeValidation
        /// inspects.
        /// </summary>
        public InputSelectorParameter ResetSourceParameter { get; private set; }

        // Outputs
        public OutputSelectorParameter OutputParameter { get; private set; }

        // Attribute
        public ISafetyParameter RestartDelayTimeParameter { get; private set; }
        /// <summary>
        /// Auto-reset is read as a boolean through IsAutoReset and is the only
        /// reset-on-startup-or-auto parameter.
        /// </summary>
        public ISafetyParameter AutoResetParameter { get; private set; }

        // Miscellaneous
        public ISafetyParameter ErrorParameter { get; private set; }
        public ISafetyParameter DiagnosticOutputParameter { get; private set; }
        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion safety paramters

        #endregion properties

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="functionTemplate"></param>
        /// <param name="functionNumber"></param>
        public FunctionSthc3(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        /// <summary>
        /// Initialises the Safety Function creating the parameters used.
        /// </summary>
        /// <param name="mainViewModel"></param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // The base initialisation runs first, so the main view model is set up before the
            // factory calls.
            base.Initialise(mainViewModel);

            // Active   
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SActivate, this, isCached: true);

            // Inputs 
            Input1SelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SButton1Input, this, isCached: true);
            Input2SelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SButton2Input, this, isCached: true);
            // The reset source comes from the same factory method as the two button inputs.
            ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SReset, this, isCached: true);

            // Output 
            OutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SOutput, this, isCached: true);

            // Attribute 
            RestartDelayTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SRestartDelayTime, this, isCached: true);
            // The restart delay and auto-reset are the attribute parameters.
            AutoResetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SAutoReset, this, isCached: true);

            // Miscellaneous 
            ErrorParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SError, this, isCached: true);
            // Only the diagnostic output uses GenerateDiagnosticParameter; error and ready are
            // plain safety parameters.
            DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SDiagnostics, this, isCached: true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SReady, this, isCached: true);

            // Activate dereferences ResetSourceParameter and AutoResetParameter, so it has to run
            // after they are assigned above or it would throw NullReferenceException.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        /// <summary>
        ///     Activates the Safety Function by hooking up events.
        /// </summary>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // Set on every activation, before any handler can fire.
            AutoResetParameter.HasBooleanMnemonics = true;

            // Subscribing here, not in Initialise, means a disabled function does not react to
            // changes until it is activated.
            ResetSourceParameter.ParameterValueChanged += OnResetSourceParameterValueChanged;
            ((ICachedToolParameter)AutoResetParameter).ParameterValueChanged += OnAutoResetParameterValueChanged;

            // The handlers are attached before the base activation runs.
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Disconnects from all events.
        /// </summary>
        internal override void Release()
        {
            // Release and Dispose both detach the same two handlers and dereference the
            // parameters, so either one requires that Initialise has created them.
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            ((ICachedToolParameter)AutoResetParameter).ParameterValueChanged -= OnAutoResetParameterValueChanged;

            // The handlers are detached before the base release or dispose runs.
            base.Release();
        }

        /// <summary>
        /// Disconnects from all events.
        /// </summary>
        public override void Dispose()
        {
            // The handlers are removed again here, so disposing after Release repeats the same
            // removal.
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            ((ICachedToolParameter)AutoResetParameter).ParameterValueChanged -= OnAutoResetParameterValueChanged;

            // Base disposal follows once this function has stopped listening.
            base.Dispose();
        }

        #region validation

        /// <summary>
        /// Validates the non-safety parameters specific to the Safety Function module.
        /// </summary>
        /// <returns></returns>
        protected override bool AttributeValidation()
        {
            // Both checks can only add warnings and set this to false; with no matching value, the
            // function passes.
            var valid = true;

            // The two branches compare the reset source with two specific PValue constants. Any
            // other value skips both checks.
            if (ResetSourceParameter.Value == (PValue)0.001m)
            {
                // Example: the reset source equals 0.001 and auto-reset reads false. A warning is
                // added and false is returned. With auto-reset true, nothing is added.
                if (IsAutoReset == false)
                {
                    AddWarning(string.Format(SR.ResetWarning_ResetDisabledAutoResetOff));
                    valid = false;
                }
            }
            else if (ResetSourceParameter.Value == (PValue)0.002m &&
                _mainViewModel != null && 
                _mainViewModel.SystemSetup != null && 
                _mainViewModel.SystemSetup.SystemResetSelectorParameter != null)
            {
                // This branch runs only when the reset source equals 0.002 and the whole chain
                // from the main view model to the system reset selector is non-null. If any link
                // is null, the check is skipped and validation passes.
                if (_mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == (PValue)0.001m)
                {                    
                    AddWarning(string.Format(SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                    valid = false;
                }
            }

            // The return value tells whether any conflict was found.
            return valid;
        }

        #endregion validation

        /// <summary>
        ///     Safety Parameters for Active Checking.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters
        {
            // Each group getter returns a new array on every read.
            get { return new[] { ActivateParameter }; }
        }

        /// <summary>
        ///     Non-safety Parameters
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters
        {
            // The restart delay and auto-reset are the attribute parameters that FunctionBase sees
            // for this function.
            get { return new[] { RestartDelayTimeParameter, AutoResetParameter }; }
        }

        /// <summary>
        ///     Safety Parameters that are not inputs or outputs.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            // Error, diagnostic output and ready make up the miscellaneous group; activate is kept
            // separate.
            get { return new[] { ErrorParameter, DiagnosticOutputParameter, ReadyParameter }; }
        }

        /// <summary>
        ///     The input parameters for this function instance. E.g. for AND etc.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            // The reset source is listed as an input along with both buttons.
            get { return new[] { Input1SelectorParameter, Input2SelectorParameter, ResetSourceParameter }; }
        }

        /// <summary>
        ///     The output parameters for this function instance. E.g. for AND etc.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            // The single demand output.
            get { return new[] { OutputParameter }; }
        }

        /// <summary>
        ///     Safety Parameters that are diagnostic parameters.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // The diagnostics group holds eight parameters. Activate and ready are the only
                // ones left out.
                return new ISafetyParameter[] { Input1SelectorParameter, Input2SelectorParameter, ResetSourceParameter, OutputParameter,
                               RestartDelayTimeParameter, AutoResetParameter,
                               ErrorParameter, DiagnosticOutputParameter };
            }
        }

        /// <summary>
        ///     Non-Safety Parameters included in the diagnostic report that are memory value parameters
        /// </summary>
        protected override ISafetyParameter[] ResetOnStartupOrAutoParameters
        {
            // Auto-reset is the only parameter in this group.
            get { return new[] { AutoResetParameter }; }
        }

        /// <summary>
        ///     The direct check for IsAuto.
        /// </summary>
        public bool IsAutoReset { get { return ((IParameter)AutoResetParameter).Value.AsBool; } }

        #region event handlers

        /// <summary>
        /// Evaluate if an error in the inputs were present.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // A new reset source value can change the outcome of AttributeValidation, so the
            // active functions are validated again.
            ValidateActiveFunctions();
        }

        /// <summary>
        /// Raised for auto-reset changes after Activate subscribes.
        /// </summary>
        private void OnAutoResetParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // The property change is raised first, so bindings on IsAutoReset update before
            // validation runs again.
            RaisePropertyChanged(() => IsAutoReset);

            // Revalidation covers the auto-reset check, which depends on the new value.
            ValidateActiveFunctions();
        }
        #endregion
    }
}
