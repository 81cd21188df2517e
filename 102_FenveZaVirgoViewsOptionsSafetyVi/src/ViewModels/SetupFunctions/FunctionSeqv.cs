/*
 * Configures one numbered instance of the SEQV safety function in the setup view model. Initialise
 * builds ten parameters through the main view model's ParameterFactory, naming each from the Seqv
 * prefix, the instance Number and a suffix, and then activates the function if it is enabled.
 * Activate attaches handlers to the reset source and auto reset parameters, and Release or Dispose
 * detach them; while attached, a change to either reruns ValidateActiveFunctions.
 * AttributeValidation checks the reset source against the auto reset flag and against the
 * system-wide reset selector, adding a warning when a combination is rejected. The array
 * properties sort the parameters into the groups FunctionBase asks for through its overrides.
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
    /// Safe equivalent controller (SEQV)
    /// </summary>
    public class FunctionSeqv : FunctionBase
    {
        #region Local constants

        /// <summary>
        /// Shared prefix passed to NameBuilder for every parameter of this function; the remaining
        /// constants are the per-parameter suffixes.
        /// </summary>
        private const string SEqv = "Seqv";
        private const string SInputA = "ChaInSource";
        private const string SInputB = "ChbInSource";
        private const string SOutput = "Out";
        private const string SReset = "ResetInSource";
        private const string SDiscrepancyMonitoringTime = "DiscrepancyMonitoringTime";
        private const string SAutoReset = "AutoReset";
        private const string SActivate = "Activate";
        private const string SError = "ErrorOut";
        private const string SDiagnostics = "DiagnosticOut";
        private const string SReady = "ReadyOut";

        #endregion Local constants

        #region Properties & Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Gets the activation parameter
        /// </summary>
        public ISafetyParameter ActivateParameter { get; private set; }

        /// <summary>
        /// Gets the first input selector parameter
        /// </summary>
        public InputSelectorParameter InputSelectorAParameter { get; private set; }

        /// <summary>
        /// Gets the second input selector parameter
        /// </summary>
        public InputSelectorParameter InputSelectorBParameter { get; private set; }

        /// <summary>
        /// Gets the reset source selector parameter
        /// </summary>
        public InputSelectorParameter ResetSourceParameter { get; private set; }

        /// <summary>
        /// Gets the output selector
        /// </summary>
        public OutputSelectorParameter OutputParameter { get; private set; }

        /// <summary>
        /// Gets the automatic reset upon error parameter
        /// </summary>
        public ISafetyParameter AutoResetParameter { get; private set; }

        /// <summary>
        /// Gets the discrepancy monitoring time parameter
        /// </summary>
        public ISafetyParameter DiscrepancyMonitoringTimeParameter { get; private set; }

        /// <summary>
        /// Gets the error parameter
        /// </summary>
        public ISafetyParameter ErrorParameter { get; private set; }

        /// <summary>
        /// Gets the diagnostics parameter
        /// </summary>
        public ISafetyParameter DiagnosticsParameter { get; private set; }

        /// <summary>
        /// Gets the ready parameter
        /// </summary>
        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion Properties & Fields

        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="FunctionSeqv" /> class.
        /// </summary>
        /// <param name="functionTemplate">The function template.</param>
        /// <param name="functionNumber">The function number.</param>
        public FunctionSeqv(FunctionTemplate functionTemplate, int functionNumber) : base(functionTemplate, functionNumber)
        {
        }

        #endregion Constructors

        /// <summary>
        /// Must run before Activate, Release, Dispose or validation, because those dereference the
        /// parameters created here; base.Initialise runs first and the parameters are only assigned
        /// after it returns.
        /// </summary>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);

            // Each name combines the Seqv prefix, this instance's Number and a suffix, so SEQV
            // functions with different numbers pass different names to the factory.
            InputSelectorAParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SEqv, Number, SInputA), this, true);
            InputSelectorBParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SEqv, Number, SInputB), this, true);
            ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SEqv, Number, SReset), this, true);
            OutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(SEqv, Number, SOutput), this, true);
            AutoResetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SEqv, Number, SAutoReset), this, true);
            DiscrepancyMonitoringTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SEqv, Number, SDiscrepancyMonitoringTime), this, true);
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SEqv, Number, SActivate), this, true);
            ErrorParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SEqv, Number, SError), this, true);
            // The diagnostic output is built with GenerateDiagnosticParameter rather than
            // GenerateSafetyParameter like the other ISafetyParameter properties.
            DiagnosticsParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(NameBuilder(SEqv, Number, SDiagnostics), this, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SEqv, Number, SReady), this, true);

            // Activation comes only after all ten parameters exist, since Activate subscribes to
            // ResetSourceParameter and AutoResetParameter and would hit a null reference if they
            // were not yet assigned.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Pairs with Release and Dispose, which remove exactly the two handlers added here;
        /// base.Activate runs last, after the mnemonics flag and the subscriptions are in place.
        /// </summary>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // Set again on every activation, before the value-changed handler is attached.
            AutoResetParameter.HasBooleanMnemonics = true;
            ResetSourceParameter.ParameterValueChanged += OnResetSourceParameterValueChanged;
            AutoResetParameter.ParameterValueChanged += OnAutoResetParameterValueChanged;

            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Detaches the handlers so later changes to the reset source or auto reset no longer
        /// trigger ValidateActiveFunctions from this instance, then lets the base class release its
        /// own state.
        /// </summary>
        internal override void Release()
        {
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            AutoResetParameter.ParameterValueChanged -= OnAutoResetParameterValueChanged;

            base.Release();
        }

        /// <summary>
        /// Repeats the unsubscription from Release, so disposal detaches the handlers whether or
        /// not Release was called first.
        /// </summary>
        public override void Dispose()
        {
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            AutoResetParameter.ParameterValueChanged -= OnAutoResetParameterValueChanged;

            base.Dispose();
        }

        /// <summary>
        /// Returns false with a warning in two cases, checked as if/else-if so at most one warning
        /// is added per call. Example: ResetSourceParameter.Value is 0.001m and
        /// AutoResetParameter.Value.AsBool is false, so the first branch warns and returns false;
        /// with auto reset true the same value returns true with no warning.
        /// </summary>
        protected override bool AttributeValidation()
        {
            bool result = true;
            if (ResetSourceParameter.Value == 0.001m)
            {
                if (!IsAutoReset)
                {
                    this.AddWarning(string.Format(SR.ResetWarning_ResetDisabledAutoResetOff));
                    result = false;
                }
            }
            else if (ResetSourceParameter.Value == 0.002m && _mainViewModel != null && _mainViewModel.SystemSetup != null && _mainViewModel.SystemSetup.SystemResetSelectorParameter != null && _mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == 0.001m)
            {
                // Reached only when the reset source is 0.002m and the system setup's reset
                // selector is 0.001m; if _mainViewModel, SystemSetup or the selector is null, this
                // check is skipped and the result stays true.
                this.AddWarning(string.Format(SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                result = false;
            }

            return result;
        }


        /// <summary>
        /// Each of these overrides builds a new array on every access; ActivateParameter alone
        /// forms the activate group.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters => new[] { ActivateParameter };

        public override InputSelectorParameter[] InputSelectorParameters => new[] { InputSelectorAParameter, InputSelectorBParameter, ResetSourceParameter };

        public override OutputSelectorParameter[] OutputSelectorParameters => new[] { OutputParameter };

        protected override ISafetyParameter[] AttributeParameters => new[] { AutoResetParameter, DiscrepancyMonitoringTimeParameter };

        protected override ISafetyParameter[] MiscellaneousParameters => new[] { ErrorParameter, DiagnosticsParameter, ReadyParameter };

        /// <summary>
        /// Holds the seven parameters reported for diagnostics; ActivateParameter,
        /// ResetSourceParameter and ReadyParameter are not in it.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters => new ISafetyParameter[] { InputSelectorAParameter, InputSelectorBParameter, OutputParameter, AutoResetParameter, DiscrepancyMonitoringTimeParameter, ErrorParameter, DiagnosticsParameter };

        /// <summary>
        /// Only the auto reset flag belongs to the reset-on-startup-or-auto group.
        /// </summary>
        protected override ISafetyParameter[] ResetOnStartupOrAutoParameters => new[] { AutoResetParameter };

        #region Local methods

        /// <summary>
        /// Called when the reset source parameter changes
        /// </summary>
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // The reset source is read by AttributeValidation, so any change to it reruns
            // validation of the active functions.
            ValidateActiveFunctions();
        }

        /// <summary>
        /// Called when the automatic reset parameter changes
        /// </summary>
        private void OnAutoResetParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // IsAutoReset is computed from AutoResetParameter, so its change notification is
            // raised by hand before revalidation, which also depends on it through
            // AttributeValidation.
            this.RaisePropertyChanged(() => this.IsAutoReset);
            ValidateActiveFunctions();
        }

        /// <summary>
        /// Read from the parameter value on every access; nothing is cached.
        /// </summary>
        public bool IsAutoReset => AutoResetParameter.Value.AsBool;

        #endregion Local methods
    }
}
