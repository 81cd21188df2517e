using System;
using System.Linq;

using FenveZa.Parameters.Values;

using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Contracts;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;

using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// This function sets the safety state of a drive
    /// </summary>
    public class FunctionSes : FunctionBase
    {
        #region Private Fields

        /// <summary>
        /// String used to build the Source parameter
        /// </summary>
        private const string SInputSelector = "SesInSource";

        /// <summary>
        /// String used to build the state parameters
        /// </summary>
        private const string SOutput = "SesDemandOut";

        /// <summary>
        /// String used to build the start restart parameter
        /// </summary>
        private const string SResetOnStart = "SesStartReset";

        /// <summary>
        /// String used to build the auto reset parameter
        /// </summary>
        private const string SAutoReset = "SesAutoReset";

        /// <summary>
        /// String used to build the reset selector parameter
        /// </summary>
        private const string SResetSelector = "SesResetInSource";

        /// <summary>
        /// String used to build the ses activate parameter
        /// </summary>
        private const string SActivate = "SesActivate";

        /// <summary>
        /// String used to build the match error output
        /// </summary>
        private const string SErrorOutput = "SesErrorOut";

        /// <summary>
        /// String used to build the diagnostic output
        /// </summary>
        private const string SDiagnosticOutput = "SesDiagnosticOut";

        /// <summary>
        /// String used to build the ready parameter
        /// </summary>
        private const string SReady = "SesReadyOut";

        /// <summary>
        /// Logger for this class
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the parameter relating to the Activate
        /// </summary>
        public ISafetyParameter ActivateParameter { get; private set; }

        /// <summary>
        /// Gets the parameter relating the Ses input selector
        /// </summary>
        public InputSelectorParameter SesInputSelectorParameter { get; private set; }

        /// <summary>
        /// Gets the parameter relating to reset source
        /// </summary>
        public InputSelectorParameter ResetSourceParameter { get; private set; }

        /// <summary>
        /// Gets the parameter relating to the Ses output selector
        /// </summary>
        public OutputSelectorParameter SesOutputParameter { get; private set; }

        /// <summary>
        /// Gets the parameter relating to the Ses reset top start
        /// </summary>
        public ISafetyParameter SesResetOnStartParameter { get; private set; }

        /// <summary>
        /// Gets the parameter relating to the Ses auto reset
        /// </summary>
        public ISafetyParameter SesAutoResetParameter { get; private set; }

        /// <summary>
        /// Gets the parameter relating to the Error Output
        /// </summary>
        public ISafetyParameter ErrorOutputParameter { get; private set; }

        /// <summary>
        /// Gets the parameter relating to the diagnostic Output
        /// </summary>
        public ISafetyParameter DiagnosticOutputParameter { get; private set; }

        /// <summary>
        /// Gets the parameter relating to the Ready Output
        /// </summary>
        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion

        #region Instance Constructor / Destructor

        /// <summary>
        /// Initializes a new instance of the FunctionSes class.
        /// </summary>
        /// <param name="functionTemplate">The function template to which this instance complies</param>
        /// <param name="functionNumber">the function number</param>
        public FunctionSes(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        #endregion

        #region Base class override methods

        /// <summary>
        /// Initialise this instance
        /// </summary>
        /// <param name="mainViewModel">The setup main view model main view model</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // The base class runs first so that this instance is set up before the factory is
            // handed it as the owner of each new parameter.
            base.Initialise(mainViewModel);

            // The Ses parameter names are used as they stand, without NameBuilder or the function
            // number, so the same names are built whatever number this instance has.
            this.ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SActivate, this, true);

            this.SesInputSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputSelector, this, true);
            this.SesOutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SOutput, this, true);
            this.SesAutoResetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SAutoReset, this, true);
            this.SesResetOnStartParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SResetOnStart, this, true);

            this.ErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SErrorOutput, this, true);
            this.DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SDiagnosticOutput, this, true);
            this.ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SReady, this, true);

            this.ResetSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SResetSelector, this, true);

            // Only an enabled function subscribes to its parameters; a disabled one builds them
            // and stays passive until Activate is called.
            if (this.IsEnabled == true)
            {
                this.Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Activate this instance by getting the appropriate set of parameters
        /// </summary>
        /// <param name="mainViewModel">Instance of main view model</param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // Both reset attributes are shown as booleans, which matches IsAutoReset and
            // IsResetOnStartup reading them with AsBool.
            this.SesResetOnStartParameter.HasBooleanMnemonics = true;
            this.SesAutoResetParameter.HasBooleanMnemonics = true;

            // These subscriptions must be matched by the unsubscriptions in Release and Dispose,
            // or a released function would keep revalidating on parameter changes.
            this.ResetSourceParameter.ParameterValueChanged += this.OnResetSourceParameterValueChanged;
            this.SesResetOnStartParameter.ParameterValueChanged += this.OnSesResetOnStartParameterValueChanged;
            this.SesAutoResetParameter.ParameterValueChanged += this.OnSesAutoResetParameterValueChanged;

            // Handlers are attached before the base activation runs, so value changes made during
            // that step already trigger revalidation.
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Release this instance by unsubscribing from events
        /// </summary>
        internal override void Release()
        {
            // Release and Dispose remove the same three handlers; removing a handler that was
            // never added has no effect, so calling both is harmless.
            this.ResetSourceParameter.ParameterValueChanged -= this.OnResetSourceParameterValueChanged;
            this.SesResetOnStartParameter.ParameterValueChanged -= this.OnSesResetOnStartParameterValueChanged;
            this.SesAutoResetParameter.ParameterValueChanged -= this.OnSesAutoResetParameterValueChanged;

            base.Release();
        }

        /// <summary>
        /// Diposes this safety function and releases resources
        /// </summary>
        public override void Dispose()
        {
            this.ResetSourceParameter.ParameterValueChanged -= this.OnResetSourceParameterValueChanged;
            this.SesResetOnStartParameter.ParameterValueChanged -= this.OnSesResetOnStartParameterValueChanged;
            this.SesAutoResetParameter.ParameterValueChanged -= this.OnSesAutoResetParameterValueChanged;

            base.Dispose();
        }

        /// <summary>
        /// Returns false when any warning is added; a reset source of 0.001 needs auto reset on,
        /// and a reset source of 0.002 clashes with a system reset selector of 0.001.
        /// </summary>
        protected override bool AttributeValidation()
        {
            bool validationNoErrors = true;

            // With the reset source at 0.001, this function is only free of warnings when auto
            // reset is on.
            if (this.ResetSourceParameter.Value == (PValue)0.001m)
            {
                if (this.IsAutoReset == false)
                {
                    // Add warning text
                    AddWarning(string.Format(Strings.SR.ResetWarning_ResetDisabledAutoResetOff));
                    validationNoErrors = false;
                }
            }
            else if ((this.ResetSourceParameter.Value == (PValue)0.002m)
                      && (this._mainViewModel != null)
                      && (this._mainViewModel.SystemSetup != null)
                      && (this._mainViewModel.SystemSetup.SystemResetSelectorParameter != null)
                      && (this._mainViewModel.SystemSetup.SystemResetSelectorParameter.Value == (PValue)0.001m))
            {
                AddWarning(string.Format(Strings.SR.WarningMessage_DisabledSystemResetIsFunctionReset));
                validationNoErrors = false;
            }

            return validationNoErrors;
        }

        /// <summary>
        /// Activate, attribute and miscellaneous arrays are built fresh on each read, so callers
        /// cannot change the stored parameters through them.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                return new ISafetyParameter[] { this.ActivateParameter };
            }
        }

        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                return new ISafetyParameter[] 
                { 
                    this.SesAutoResetParameter, 
                    this.SesResetOnStartParameter 
                };
            }
        }

        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                return new ISafetyParameter[] 
                { 
                    this.ErrorOutputParameter, 
                    this.DiagnosticOutputParameter, 
                    this.ReadyParameter 
                };
            }
        }

        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                return new InputSelectorParameter[]
                {
                    this.SesInputSelectorParameter,
                    this.ResetSourceParameter
                };
            }
        }

        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                return new OutputSelectorParameter[]
                {
                    this.SesOutputParameter
                };
            }
        }

        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get 
            {
                // ReadyParameter and ActivateParameter are the only parameters built in Initialise
                // that are not in this list.
                return new ISafetyParameter[]
                {
                    this.SesInputSelectorParameter,
                    this.ResetSourceParameter,
                    this.SesOutputParameter,
                    this.SesAutoResetParameter,
                    this.SesResetOnStartParameter,
                    this.ErrorOutputParameter,
                    this.DiagnosticOutputParameter,
                };
            }
        }

        /// <summary>
        /// Holds the same two parameters as AttributeParameters.
        /// </summary>
        protected override ISafetyParameter[] ResetOnStartupOrAutoParameters
        {
            get 
            { 
                return new ISafetyParameter[]
                {
                    this.SesAutoResetParameter,
                    this.SesResetOnStartParameter
                }; 
            }
        }

        /// <summary>
        ///  Gets a value indicating whether reset on start or diabled
        /// </summary>
        public bool IsResetOnStartup
        {
            get
            {
                return this.SesResetOnStartParameter.Value.AsBool;
            }
        }

        /// <summary>
        /// Gets a value indicating Auto reset or disabled
        /// </summary>
        public bool IsAutoReset
        {
            get
            {
                return this.SesAutoResetParameter.Value.AsBool;
            }
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Handles change of Reset Source
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void OnResetSourceParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // A change of reset source can add or clear the warnings checked in
            // AttributeValidation, so the active functions are validated again.
            this.ValidateActiveFunctions();
        }
        /// <summary>
        /// Handle change of reset input
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void OnSesAutoResetParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Bindings on IsAutoReset are told first, then validation runs, since the reset source
            // warning depends on this value.
            this.RaisePropertyChanged(() => this.IsAutoReset);
            this.ValidateActiveFunctions();
        }

        /// <summary>
        /// handle change of reset on start parameter
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        private void OnSesResetOnStartParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Notifies IsResetOnStartup before validation runs.
            this.RaisePropertyChanged(() => this.IsResetOnStartup);
            this.ValidateActiveFunctions();
        }
        #endregion
    }
}
