/*
 * Configures a two-hand control function: two button input selectors, a reset source selector, one
 * demand output, restart delay and auto-reset settings, and error, diagnostic and ready
 * parameters. Initialise must run first, because it generates every parameter from its fixed name
 * before activating the function when enabled. Activate subscribes to value changes of the reset
 * source and auto-reset parameters, and Release and Dispose remove those handlers. When either
 * value changes, the active functions are validated again, because AttributeValidation compares
 * the reset source, the auto-reset flag and, in one case, the system reset selector to decide its
 * warnings.
 */
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using NLog;
using System.Linq.Expressions;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// Two-hand control function with two button inputs, a reset source, a restart delay and a demand output.
    /// </summary>
    public class FunctionSthc3 : FunctionBase
    {
        #region Fields

        /// <summary> The logger. </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary> SthciiiActivate </summary>
        private const string SActivate = "SthciiiActivate";

        /// <summary> SthciiiButton1InSource </summary>
        private const string SButton1Input = "SthciiiButton1InSource";

        /// <summary> SthciiiButton2InSource </summary>
        private const string SButton2Input = "SthciiiButton2InSource";

        /// <summary> SthciiiDemandOut </summary>
        private const string SOutput = "SthciiiDemandOut";

        /// <summary> SthciiiResetInSource </summary>
        private const string SReset = "SthciiiResetInSource";

        /// <summary> SthciiiRestartDelayTime </summary>
        private const string SRestartDelayTime = "SthciiiRestartDelayTime";

        /// <summary> SthciiiAutoReset </summary>
        private const string SAutoReset = "SthciiiAutoReset";

        /// <summary> SthciiiErrorOut </summary>
        private const string SError = "SthciiiErrorOut";

        /// <summary> SthciiiDiagnosticOut </summary>
        private const string SDiagnostics = "SthciiiDiagnosticOut";

        /// <summary> SthciiiReadyOut </summary>
        private const string SReady = "SthciiiReadyOut";

        #endregion

        #region Properties

        /// <summary> Gets ActivateParameter. </summary>
        public ISafetyParameter ActivateParameter { get; private set; }

        /// <summary> Gets Input1SelectorParameter. </summary>
        public InputSelectorParameter Input1SelectorParameter { get; private set; }

        /// <summary> Gets Input2SelectorParameter. </summary>
        public InputSelectorParameter Input2SelectorParameter { get; private set; }

        /// <summary> Gets ResetSourceParameter. </summary>
        public InputSelectorParameter ResetSourceParameter { get; private set; }

        /// <summary> Gets OutputParameter. </summary>
        public OutputSelectorParameter OutputParameter { get; private set; }
        /// <summary> Gets RestartDelayTimeParameter. </summary>
        public ISafetyParameter RestartDelayTimeParameter { get; private set; }
        
        /// <summary> Gets AutoResetParameter. </summary>
        public ISafetyParameter AutoResetParameter { get; private set; }
        
        /// <summary> Gets ErrorParameter. </summary>
        public ISafetyParameter ErrorParameter { get; private set; }
        
        /// <summary> Gets DiagnosticOutputParameter. </summary>
        public ISafetyParameter DiagnosticOutputParameter { get; private set; }

        /// <summary> Gets ReadyParameter. </summary>
        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion

        /// <summary>
        /// Passes the template and number to the base; all parameter properties stay null until
        /// Initialise runs.
        /// </summary>
        public FunctionSthc3(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {            
        }

        #region Methods

        /// <inheritdoc/>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // Base initialisation comes before any parameter is generated.
            base.Initialise(mainViewModel);

            // Each name constant yields one parameter. The reset source is created as an input
            // selector like the two buttons, which is why it is also listed in
            // InputSelectorParameters.
            this.ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SActivate, this, true);
            this.Input1SelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SButton1Input, this, true);
            this.Input2SelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SButton2Input, this, true);
            this.ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SReset, this, true);
            this.OutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SOutput, this, true);
            this.RestartDelayTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SRestartDelayTime, this, true);
            this.AutoResetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SAutoReset, this, true);
            this.ErrorParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SError, this, true);
            // The diagnostic output comes from the diagnostic generator; the other non-selector
            // entries come from the safety generator.
            this.DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SDiagnostics, this, true);
            this.ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SReady, this, true);

            // Activation must follow the generation calls, because the Activate override uses
            // AutoResetParameter and ResetSourceParameter directly.
            if (this.IsEnabled)
            {
                this.Activate(mainViewModel);
            }
        }

        /// <inheritdoc/>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // Set on every activation, before base activation runs.
            this.AutoResetParameter.HasBooleanMnemonics = true;

            // These subscriptions make later changes to the reset source or auto-reset value
            // trigger validation again. Each Activate adds one more subscription, so Activate and
            // Release are expected to alternate.
            this.ResetSourceParameter.ParameterValueChanged += this.OnResetSourceParameterValueChanged;
            this.AutoResetParameter.ParameterValueChanged += this.OnAutoResetParameterValueChanged;
            
            base.Activate(mainViewModel);
        }

        /// <inheritdoc />
        internal override void Release()
        {
            // Handlers are detached before the base release. Removing a handler that is not
            // attached has no effect in C#, so calling Release and then Dispose does not fail.
            this.ResetSourceParameter.ParameterValueChanged -= this.OnResetSourceParameterValueChanged;
            this.AutoResetParameter.ParameterValueChanged -= this.OnAutoResetParameterValueChanged;

            base.Release();
        }

        /// <inheritdoc />
        public override void Dispose()
        {
            // Performs the same detachment as Release, so disposing works whether or not Release
            // ran first.
            this.ResetSourceParameter.ParameterValueChanged -= this.OnResetSourceParameterValueChanged;
            this.AutoResetParameter.ParameterValueChanged -= this.OnAutoResetParameterValueChanged;

            base.Dispose();
        }

        #endregion

        #region Validations
        
        /// <inheritdoc />
        protected override bool AttributeValidation()
        {
            // Starts valid; each warning branch sets it to false.
            bool isValid = true;

            // First case: a reset source value of 0.001 is accepted only when auto reset is on.
            // With auto reset off, a warning is added and validation fails. With it on, this
            // branch adds nothing and the result stays true.
            if (this.ResetSourceParameter.Value == (PValue)0.001m)
            {
                if (!this.IsAutoReset)
                {
                    this.AddWarning(string.Format(SR.ResetWarning_ResetDisabledAutoResetOff));
                    isValid = false;
                }
            }
            else if (this.ResetSourceParameter.Value == (PValue)0.002m
                && this._mainViewModel != null
                && this._mainViewModel.SystemSetup != null
                && this._mainViewModel.SystemSetup.SystemResetSelectorParameter != null
                && this._mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == (PValue)0.001m)
            {
                // Second case: the reset source is 0.002 while the system reset selector in the
                // main view model's system setup is 0.001. If the main view model, the system
                // setup or the selector is missing, this warning is skipped rather than causing a
                // failure.
                this.AddWarning(string.Format(SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                isValid = false;
            }

            // Any other reset source value passes without messages.
            return isValid;
        }

        #endregion

        #region Helpers and Properties

        /// <inheritdoc />
         protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                // The activate parameter alone forms the activation group.
                return new ISafetyParameter[]
                    {
                        this.ActivateParameter
                    };
            }
        }

        /// <inheritdoc />
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                // Restart delay time and auto reset are the function's attribute settings.
                return new ISafetyParameter[]
                    {
                    this.RestartDelayTimeParameter,
                    this.AutoResetParameter
                    };
            }          
        }
        
        /// <inheritdoc />
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                // Error, diagnostic and ready outputs are grouped as miscellaneous parameters.
                return new ISafetyParameter[]
                    {
                        this.ErrorParameter,
                        this.DiagnosticOutputParameter,
                        this.ReadyParameter
                    };
            }
        }

        /// <inheritdoc />
        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                // The reset source is listed third, after both buttons.
                return new[]
                    {
                        this.Input1SelectorParameter,
                        this.Input2SelectorParameter,
                        this.ResetSourceParameter,
                    };
            }
        }

        /// <inheritdoc />
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                // The function drives a single demand output.
                return new[]
                    {
                        this.OutputParameter
                    };
            }
        }

        /// <inheritdoc/>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // Diagnostics cover every parameter except activate and ready.
                return new ISafetyParameter[]
                    {
                    this.Input1SelectorParameter,
                    this.Input2SelectorParameter,
                    this.ResetSourceParameter,
                    this.OutputParameter,
                    this.RestartDelayTimeParameter,
                    this.AutoResetParameter,
                    this.ErrorParameter,
                    this.DiagnosticOutputParameter
                    };
            }
        }

        /// <inheritdoc />
        protected override ISafetyParameter[] ResetOnStartupOrAutoParameters
        {
            get
            {
                // Auto reset is the only parameter in the reset-on-startup-or-auto group.
                return new ISafetyParameter[]
                    {
                    this.AutoResetParameter
                    };
            }
        }

        /// <summary> Gets a value indicating whether IsAutoReset. </summary>
        public bool IsAutoReset
        {
            get
            {
                // Reads the current auto-reset value as a boolean on each access, with nothing
                // cached. For this reason the auto-reset change handler raises the property change
                // itself.
                return this.AutoResetParameter.Value.AsBool;
            }
        }
        
        #endregion

        #region Events

        /// <summary>
        /// Called when the reset source parameter value is changed.
        /// </summary>
        /// <param name="sender"> The object sending this event (this). </param>
        /// <param name="e"> The event args sent with this event. </param>
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // A new reset source value can change which warning AttributeValidation gives, so the
            // active functions are validated again.
            this.ValidateActiveFunctions();
        }

        /// <summary>
        /// Called when the auto reset parameter value in the view model changes.
        /// </summary>
        /// <param name="sender"> The object sending this event (this). </param>
        /// <param name="e"> The event args sent with this event. </param>
        private void OnAutoResetParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // IsAutoReset is computed rather than stored, so its change notification is raised by
            // hand before validation runs again.
            this.RaisePropertyChanged(() => this.IsAutoReset);
            this.ValidateActiveFunctions();
        }

        #endregion
    }
}
