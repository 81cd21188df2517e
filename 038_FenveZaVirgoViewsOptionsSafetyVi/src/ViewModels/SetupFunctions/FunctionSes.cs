using System;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// Represents the SES safety function in the SetupSafety options screen.
    /// Handles its activation, input/output parameters, reset logic, and attribute updates.
    /// </summary>
    public class FunctionSes : FunctionBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// These names are fixed strings and do not include the function number, so every
        /// FunctionSes instance looks up the same set of parameters. Only the prefixed names in the
        /// logic functions vary with Number.
        /// </summary>
        private const string SInputSelector = "SesInSource";
        private const string SOutput = "SesDemandOut";
        private const string SResetOnStart = "SesStartReset";
        private const string SAutoReset = "SesAutoReset";
        private const string SResetSelector = "SesResetInSource";
        private const string SActivate = "SesActivate";

        /// <summary>
        /// The error, diagnostic and ready outputs have no change handlers. They appear only in the
        /// parameter lists further down, and the ready output is not among the diagnostics
        /// parameters.
        /// </summary>
        private const string SErrorOutput = "SesErrorOut";
        private const string SDiagnosticOutput = "SesDiagnosticOut";
        private const string SReady = "SesReadyOut";

        // Properties
        public ISafetyParameter ActivateParameter { get; private set; }
        public InputSelectorParameter SesInputSelectorParameter { get; private set; }
        public InputSelectorParameter ResetSourceParameter { get; private set; }
        public OutputSelectorParameter SesOutputParameter { get; private set; }
        public ISafetyParameter SesResetOnStartParameter { get; private set; }
        public ISafetyParameter SesAutoResetParameter { get; private set; }
        public ISafetyParameter ErrorOutputParameter { get; private set; }
        public ISafetyParameter DiagnosticOutputParameter { get; private set; }
        public ISafetyParameter ReadyParameter { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionSes"/> class
        /// using the specified function template and function number.
        /// </summary>
        /// <param name="functionTemplate">The template that defines the SES function's properties and capabilities.</param>
        /// <param name="functionNumber">The function instance number used to differentiate between multiple SES functions.</param>
        public FunctionSes(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        /// <summary>
        /// Initializes all function parameters and activates the function when it is enabled.
        /// </summary>
        /// <param name="mainViewModel">Parent view model that owns the parameter factory.</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // Base initialisation runs before any parameter is created, so every property below is
            // still null while it executes.
            base.Initialise(mainViewModel);

            // Each parameter is created through the factory with this function as its owner.
            // Activate, Release and Dispose dereference the reset source and both reset
            // attributes, so none of them may be left unset.
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SActivate, this, true);
            SesInputSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputSelector, this, true);
            SesOutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SOutput, this, true);

            SesAutoResetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SAutoReset, this, true);
            SesResetOnStartParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SResetOnStart, this, true);

            ErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SErrorOutput, this, true);
            DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SDiagnosticOutput, this, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SReady, this, true);
            ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SResetSelector, this, true);

            // Activation uses the parameters created above, so it must stay after the last factory
            // call. A disabled function is left with no change handlers attached.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Activates the SES function by enabling attribute boolean mnemonics
        /// and subscribing to reset and attribute change events.
        /// </summary>
        /// <param name="mainViewModel">The parent view model providing access to the active controller.</param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // The two reset attributes are switched to boolean mnemonics. IsAutoReset and
            // IsResetOnStartup read them back through AsBool.
            SesResetOnStartParameter.HasBooleanMnemonics = true;
            SesAutoResetParameter.HasBooleanMnemonics = true;

            // Handlers attach here rather than in Initialise, so an inactive function never
            // revalidates on these changes. Calling Activate twice without Release attaches each
            // handler twice and revalidates twice per change. Both reset attributes are cast to
            // ICachedToolParameter to reach their event; a parameter without that interface throws
            // InvalidCastException.
            ResetSourceParameter.ParameterValueChanged += OnResetSourceParameterValueChanged;

            ((ICachedToolParameter)SesResetOnStartParameter).ParameterValueChanged += OnSesResetOnStartParameterValueChanged;
            ((ICachedToolParameter)SesAutoResetParameter).ParameterValueChanged += OnSesAutoResetParameterValueChanged;

            // Base activation runs only after the mnemonics and subscriptions are in place.
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Releases all event subscriptions created during activation.
        /// </summary>
        internal override void Release()
        {
            // This detaches the same three handlers that Activate attached. Removing a handler
            // that is not attached does nothing in C#, so Release on an inactive function is
            // harmless once Initialise has run.
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;

            ((ICachedToolParameter)SesResetOnStartParameter).ParameterValueChanged -= OnSesResetOnStartParameterValueChanged;
            ((ICachedToolParameter)SesAutoResetParameter).ParameterValueChanged -= OnSesAutoResetParameterValueChanged;

            base.Release();
        }

        /// <summary>
        /// Disposes the function after detaching its event handlers.
        /// </summary>
        public override void Dispose()
        {
            // This repeats the detach done in Release. A second removal of an already removed
            // handler does nothing, so calling Release and then Dispose raises no error. Before
            // Initialise the parameters are null and this throws.
            ResetSourceParameter.ParameterValueChanged -= OnResetSourceParameterValueChanged;
            ((ICachedToolParameter)SesResetOnStartParameter).ParameterValueChanged -= OnSesResetOnStartParameterValueChanged;
            ((ICachedToolParameter)SesAutoResetParameter).ParameterValueChanged -= OnSesAutoResetParameterValueChanged;

            base.Dispose();
        }

        /// <summary>
        /// Performs attribute validation for the SES function.
        /// Warns if the function reset is used while auto-reset is off,
        /// or if the system reset selection conflicts with the function reset.
        /// </summary>
        /// <returns>True if valid; otherwise false.</returns>
        protected override bool AttributeValidation()
        {
            // The result starts valid, and each branch below can only clear it after adding one
            // warning. Any reset source value other than the two compared here passes.
            var validAttribute = true;

            // The two branches are exclusive, so one call adds at most one warning. With the reset
            // source at 0.001, a warning is raised only when auto-reset is off.
            if (ResetSourceParameter.Value == (PValue)0.001m)
            {
                if (!IsAutoReset)
                {
                    AddWarning(string.Format(SR.ResetWarning_ResetDisabledAutoResetOff));
                    validAttribute = false;
                }
            }
            else if (ResetSourceParameter.Value == (PValue)0.002m)
            {
                // With the reset source at 0.002, the warning depends on the system reset selector
                // also being 0.001. If the main view model, its system setup or that selector is
                // null, the check is skipped and the function stays valid.
                if (_mainViewModel?.SystemSetup?.SystemResetSelectorParameter != null
                    && _mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == (PValue)0.001m)
                {
                    AddWarning(string.Format(SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                    validAttribute = false;
                }
            }

            // False exactly when one of the two warnings was added above.
            return validAttribute;
        }

        /// <summary>Parameters controlling the activation state of this safety function.</summary>
        protected override ISafetyParameter[] ActivateParameters => new[] { ActivateParameter };

        /// <summary>Attribute parameters that define reset behavior.</summary>
        protected override ISafetyParameter[] AttributeParameters => new[]
        {
            SesAutoResetParameter,
            SesResetOnStartParameter
        };

        /// <summary>Miscellaneous output parameters for error, diagnostic, and readiness indicators.</summary>
        protected override ISafetyParameter[] MiscellaneousParameters => new[]
        {
            ErrorOutputParameter,
            DiagnosticOutputParameter,
            ReadyParameter
        };

        /// <summary>All input selector parameters.</summary>
        public override InputSelectorParameter[] InputSelectorParameters => new[]
        {
            SesInputSelectorParameter,
            ResetSourceParameter
        };

        /// <summary>All output selector parameters.</summary>
        public override OutputSelectorParameter[] OutputSelectorParameters => new[]
        {
            SesOutputParameter
        };

        /// <summary>All diagnostic parameters.</summary>
        protected override ISafetyParameter[] DiagnosticsParameters => new ISafetyParameter[]
        {
            SesInputSelectorParameter,
            ResetSourceParameter,
            SesOutputParameter,
            SesAutoResetParameter,
            SesResetOnStartParameter,
            ErrorOutputParameter,
            DiagnosticOutputParameter
        };


        /// <summary>Attributes related to reset-on-startup or auto-reset logic.</summary>
        protected override ISafetyParameter[] ResetOnStartupOrAutoParameters
            => new[] { SesAutoResetParameter, SesResetOnStartParameter };

        /// <summary>
        /// Gets a value indicating whether the function resets on configuration startup.
        /// </summary>
        public bool IsResetOnStartup => ((IParameter)SesResetOnStartParameter).Value.AsBool;

        /// <summary>
        /// Gets a value indicating whether the function automatically resets.
        /// </summary>
        public bool IsAutoReset => ((IParameter)SesAutoResetParameter).Value.AsBool;

        // ------------------------------------------------------------------------
        // Event Handlers
        // ------------------------------------------------------------------------

        /// <summary>Triggered when the reset source selector changes.</summary>
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // A new reset source can change which branch of AttributeValidation applies, so
            // validation runs again.
            ValidateActiveFunctions();
        }

        /// <summary>Triggered when the Auto Reset parameter changes.</summary>
        private void OnSesAutoResetParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // IsAutoReset is computed and has no setter, so bindings refresh only through this
            // notification. Revalidation follows because auto-reset decides the first warning.
            RaisePropertyChanged(() => IsAutoReset);
            ValidateActiveFunctions();
        }

        /// <summary>Triggered when the Reset On Start parameter changes.</summary>
        private void OnSesResetOnStartParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // The same pattern as auto-reset applies here: notify the computed property first,
            // then revalidate.
            RaisePropertyChanged(() => IsResetOnStartup);
            ValidateActiveFunctions();
        }
    }
}
