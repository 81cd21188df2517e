using System.Collections.Generic;
using System.Linq;

using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /* <LogicBox>
         <Sgl Number="1" Enabled="1">
            <GuardlockInSource>{178Y}</GuardlockInSource>
            <GuardLockedOut>{O590}</GuardLockedOut>
            <UnlockGuardOut>{O591}</UnlockGuardOut>
            <UnlockRequestIn>{0Y}</UnlockRequestIn>
            <SafetyActiveInSource>Other:{178Y+1}</SafetyActiveInSource>
            <GuardMonitoringInSource>Other:{178Y}</GuardMonitoringInSource>
            <Activate>0</Activate>
            <ResetInSource>{178Y+2}</ResetInSource>
            <StartReset>0</StartReset>
            <AutoReset>0</AutoReset>
            <ErrorOut>{O595}</ErrorOut>
            <DiagnosticOut>{O594}</DiagnosticOut>
         </Sgl>
       </LogicBox> */

    /// <summary>
    /// Model to support the SGL function.
    /// </summary>
    public class FunctionSgl : FunctionBase
    {
        // ReSharper disable InconsistentNaming
        private const string Sgl = "Sgl";
        /// <summary>
        /// Each of these names matches an element of the LogicBox Sgl block shown above, except
        /// ReadyOut. Names are combined with the "Sgl" prefix and the function number, so a renamed
        /// constant no longer reaches its stored parameter.
        /// </summary>
        private const string SGuardLock = "GuardlockInSource";
        private const string SGuardLocked = "GuardLockedOut";
        private const string SUnlockGuard = "UnlockGuardOut";
        private const string SUnlockRequest = "UnlockRequestIn";
        private const string SSafetyActive = "SafetyActiveInSource";
        private const string SGuardMonitoring = "GuardMonitoringInSource";
        private const string SActivate = "Activate";
        private const string SResetSelector = "ResetInSource";
        private const string SStartReset = "StartReset";
        private const string SAutoReset = "AutoReset";
        private const string SErrorOutput = "ErrorOut";
        private const string SDiagnosticOutput = "DiagnosticOut";
        private const string SReady = "ReadyOut";
        // ReSharper restore InconsistentNaming

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Gets or sets the Activate parameter.
        /// </summary>
        /// <value>The activate parameter.</value>
        public ISafetyParameter ActivateParameter { get; private set; }

        /// <summary>
        /// Gets or sets the SGL guard monitoring selector parameter.
        /// </summary>
        /// <value>The SGL guard monitoring selector parameter.</value>
        public InputSelectorParameter SglGuardMonitoringSelectorParameter { get; private set; }

        /// <summary>
        /// Gets or sets the SGL safety active selector parameter.
        /// </summary>
        /// <value>The SGL safety active selector parameter.</value>
        public InputSelectorParameter SglSafetyActiveSelectorParameter { get; private set; }

        /// <summary>
        /// Gets or sets the SGL guard lock selector parameter.
        /// </summary>
        /// <value>The SGL guard lock selector parameter.</value>
        public InputSelectorParameter SglGuardLockSelectorParameter { get; private set; }

        /// <summary>
        /// Gets or sets the SGL unlock request selector parameter.
        /// </summary>
        /// <value>The SGL unlock request selector parameter.</value>
        public InputSelectorParameter SglUnlockRequestSelectorParameter { get; private set; }

        /// <summary>
        /// Gets or sets the SGL reset selector parameter.
        /// </summary>
        /// <value>The SGL reset selector parameter.</value>
        public InputSelectorParameter SglResetSelectorParameter { get; private set; }

        /// <summary>
        /// Gets or sets the SGL guard locked parameter.
        /// </summary>
        /// <value>The SGL guard locked parameter.</value>
        public OutputSelectorParameter SglGuardLockedParameter { get; private set; }

        /// <summary>
        /// Gets or sets the SGL unlock guard parameter.
        /// </summary>
        /// <value>The SGL unlock guard parameter.</value>
        public OutputSelectorParameter SglUnlockGuardParameter { get; private set; }

        /// <summary>
        /// Gets or sets the SGL reset on start parameter.
        /// </summary>
        /// <value>The SGL reset on start parameter.</value>
        public ISafetyParameter SglResetOnStartParameter { get; private set; }

        /// <summary>
        /// Gets or sets the SGL auto reset parameter.
        /// </summary>
        /// <value>The SGL auto reset parameter.</value>
        public ISafetyParameter SglAutoResetParameter { get; private set; }

        /// <summary>
        /// Gets or sets the error output parameter.
        /// </summary>
        /// <value>The error output parameter.</value>
        public ISafetyParameter ErrorOutputParameter { get; private set; }

        /// <summary>
        /// Gets or sets the diagnostic output parameter.
        /// </summary>
        /// <value>The diagnostic output parameter.</value>
        public ISafetyParameter DiagnosticOutputParameter { get; private set; }

        /// <summary>
        /// Gets or sets the ready parameter.
        /// </summary>
        /// <value>The ready parameter.</value>
        public ISafetyParameter ReadyParameter { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionSgl"/> class.
        /// </summary>
        /// <param name="functionTemplate">The function template.</param>
        /// <param name="functionNumber">The function number.</param>
        public FunctionSgl(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        /// <summary>
        /// Initializes the specified main view model.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // The base must be initialised first. The parameter factory and IsEnabled used below
            // are only read after this call.
            base.Initialise(mainViewModel);

            // Every parameter, including the reset selector created last, must exist before
            // Activate runs. Activate dereferences the reset selector, the reset-on-start and the
            // auto reset parameters directly.
            this.ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(FunctionSgl.Sgl, this.Number, FunctionSgl.SActivate), this, true);
            this.SglGuardLockedParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(FunctionSgl.Sgl, this.Number, FunctionSgl.SGuardLocked), this, true);
            this.SglUnlockGuardParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(FunctionSgl.Sgl, this.Number, FunctionSgl.SUnlockGuard), this, true);
            this.SglGuardMonitoringSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(FunctionSgl.Sgl, this.Number, FunctionSgl.SGuardMonitoring), this, true);
            this.SglSafetyActiveSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(FunctionSgl.Sgl, this.Number, FunctionSgl.SSafetyActive), this, true);
            this.SglGuardLockSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(FunctionSgl.Sgl, this.Number, FunctionSgl.SGuardLock), this, true);
            this.SglResetOnStartParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(FunctionSgl.Sgl, this.Number, FunctionSgl.SStartReset), this, true);
            this.SglAutoResetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(FunctionSgl.Sgl, this.Number, FunctionSgl.SAutoReset), this, true);
            this.SglUnlockRequestSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(FunctionSgl.Sgl, this.Number, FunctionSgl.SUnlockRequest), this, true);
            this.ErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(FunctionSgl.Sgl, this.Number, FunctionSgl.SErrorOutput), this, true);
            // The diagnostic output comes from the factory's diagnostic generator, unlike the
            // error output, which is a plain safety parameter.
            this.DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(NameBuilder(FunctionSgl.Sgl, this.Number, FunctionSgl.SDiagnosticOutput), this, true);
            this.ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(FunctionSgl.Sgl, this.Number, FunctionSgl.SReady), this, true);
            this.SglResetSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(FunctionSgl.Sgl, this.Number, FunctionSgl.SResetSelector), this, true);

            // A disabled function still gets its parameters built, so they can be listed and
            // loaded. Only enabled functions subscribe to reset changes, through Activate.
            if (IsEnabled)
            {
                this.Activate(mainViewModel);
            }
        }

        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // StartReset is shown as a boolean choice rather than a plain number.
            this.SglResetOnStartParameter.HasBooleanMnemonics = true;

            // From here on, auto reset follows the reset input selector. Release and Dispose both
            // remove this handler. Removing it twice is harmless, because removing a handler that
            // is not attached does nothing.
            this.SglResetSelectorParameter.ParameterValueChanged += this.ResetSelectorParameterValueChanged;
            // This seeds auto reset from the current selector value, since the handler only sees
            // later changes. A selector value of exactly 0.001 turns auto reset on, and any other
            // value, for example 0.002, turns it off.
            this.SglAutoResetParameter.Value = this.SglResetSelectorParameter.Value == 0.001m;

            // The base activation runs only after auto reset has its seeded value.
            base.Activate(mainViewModel);
        }

        internal override void Release()
        {
            // The handler is detached after the base release, so selector changes made during that
            // release can still update auto reset.
            base.Release();
            this.SglResetSelectorParameter.ParameterValueChanged -= this.ResetSelectorParameterValueChanged;
        }

        public override void Dispose()
        {
            // The handler is detached before the base dispose, so no auto reset update runs
            // against a disposed function.
            this.SglResetSelectorParameter.ParameterValueChanged -= this.ResetSelectorParameterValueChanged;
            base.Dispose();
        }

        #region Abstract Class Members

        /// <summary>
        /// Gets the activate parameters.
        /// </summary>
        /// <value>The activate parameters.</value>
        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                // The single Activate parameter forms the activation group for this function.
                return new[]
                    {
                        this.ActivateParameter,
                    };
            }
        }

        /// <summary>
        /// Gets the attribute parameters.
        /// </summary>
        /// <value>The attribute parameters.</value>
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                // StartReset and AutoReset make up the attribute group. AutoReset is derived from
                // the reset selector, not set on its own.
                return new[]
                    {
                        this.SglResetOnStartParameter,
                        this.SglAutoResetParameter,
                    };
            }
        }

        /// <summary>
        /// Gets the miscellaneous parameters.
        /// </summary>
        /// <value>The miscellaneous parameters.</value>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                // ErrorOut, DiagnosticOut and ReadyOut are grouped here rather than with the
                // output selectors. That is because the first two are plain or diagnostic
                // parameters, not OutputSelectorParameter.
                return new[]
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
                // This order is guard monitoring, safety active, guard lock, unlock request, then
                // reset. It does not follow the element order of the XML layout above, and
                // consumers that index this array depend on it.
                return new[]
                {
                        SglGuardMonitoringSelectorParameter,
                        SglSafetyActiveSelectorParameter,
                        SglGuardLockSelectorParameter,
                        SglUnlockRequestSelectorParameter,
                        SglResetSelectorParameter
                };
            }
        }

        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                // Guard locked comes first, then unlock guard.
                return new[]
                {
                    SglGuardLockedParameter,
                    SglUnlockGuardParameter
                };
            }
        }

        /// <summary>
        /// Gets the diagnostics parameters.
        /// </summary>
        /// <value>The diagnostics parameters.</value>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // Diagnostics list the inputs, then the outputs, then the attributes and status
                // outputs. Activate and Ready are not included.
                List<ISafetyParameter> diagnosticItems = new List<ISafetyParameter>();
                diagnosticItems.Add(SglGuardMonitoringSelectorParameter);
                diagnosticItems.Add(SglSafetyActiveSelectorParameter);
                diagnosticItems.Add(SglGuardLockSelectorParameter);
                diagnosticItems.Add(SglUnlockRequestSelectorParameter);
                diagnosticItems.Add(SglResetSelectorParameter);
                // Outputs            
                diagnosticItems.Add(SglGuardLockedParameter);
                diagnosticItems.Add(SglUnlockGuardParameter);
                // Attributes
                diagnosticItems.Add(SglResetOnStartParameter);
                diagnosticItems.Add(SglAutoResetParameter);
                diagnosticItems.Add(ErrorOutputParameter);
                diagnosticItems.Add(DiagnosticOutputParameter);
                return diagnosticItems.ToArray();
            }
        }

        /// <summary>
        /// This keeps AutoReset in step with the reset input selection for the life of the
        /// activation.
        /// </summary>
        private void ResetSelectorParameterValueChanged(object sender, ParameterValueChangedEventArgs e)
        {
            // Changes raised before initialisation finishes, or before auto reset exists, are
            // ignored. The seed in Activate covers the starting value.
            if (this.IsInitialised && this.SglAutoResetParameter != null)
            {
                // Same rule as in Activate. A new selector value of exactly 0.001 gives 1, and
                // anything else gives 0.
                this.SglAutoResetParameter.Value = e.NewValue == 0.001m ? 1 : 0;
            }
        }

        protected override bool AttributeValidation()
        {
            this.AddWarning(string.Format("Function not implemented"));
            return false;
        }

        #endregion
    }
}
