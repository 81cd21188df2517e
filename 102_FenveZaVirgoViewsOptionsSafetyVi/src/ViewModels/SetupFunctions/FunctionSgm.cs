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
         <Sgm Number="1" Enabled="1">
            <Guardswitch1InSource>{177Y}</Guardswitch1InSource>
            <Guardswitch2InSource>Keypad</Guardswitch2InSource>
            <GuardmonitoringOut>{O592}</GuardmonitoringOut>
            <Activate>0</Activate>
            <ResetInSource>{177Y+1}</ResetInSource>
            <StartReset>0</StartReset>
            <AutoReset>0</AutoReset>
            <MonitoringTime>1.0</MonitoringTime>
            <ErrorOut>{O595}</ErrorOut>
            <DiagnosticOut>{O594}</DiagnosticOut>
         </Sgm>
       </LogicBox> */

    /// <summary>
    /// Model to support the SGM function.
    /// </summary>
    public class FunctionSgm : FunctionBase
    {
        // ReSharper disable InconsistentNaming
        private const string Sgm = "Sgm";
        /// <summary>
        /// Each of these names matches an element of the LogicBox Sgm block shown above, except
        /// ReadyOut. Names are combined with the "Sgm" prefix and the function number, so a renamed
        /// constant no longer reaches its stored parameter.
        /// </summary>
        private const string SGuardSwitch1 = "Guardswitch1InSource";
        private const string SGuardSwitch2 = "Guardswitch2InSource";
        private const string SGuardMonitoring = "GuardmonitoringOut";
        private const string SActivate = "Activate";
        private const string SResetSelector = "ResetInSource";
        private const string SStartReset = "StartReset";
        private const string SAutoReset = "AutoReset";
        private const string SMonitoringTime = "MonitoringTime";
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
        /// Gets or sets the SGM guard switch selector parameter 1.
        /// </summary>
        /// <value>The SGM guard switch selector parameter 1.</value>
        public InputSelectorParameter SgmGuardSwitchSelectorParameter1 { get; private set; }

        /// <summary>
        /// Gets or sets the SGM guard switch selector parameter 2.
        /// </summary>
        /// <value>The SGM guard switch selector parameter 2.</value>
        public InputSelectorParameter SgmGuardSwitchSelectorParameter2 { get; private set; }

        /// <summary>
        /// Gets or sets the SGM reset selector parameter.
        /// </summary>
        /// <value>The SGM reset selector parameter.</value>
        public InputSelectorParameter SgmResetSelectorParameter { get; private set; }

        /// <summary>
        /// Gets or sets the SGM guard monitor parameter.
        /// </summary>
        /// <value>The SGM guard monitor parameter.</value>
        public OutputSelectorParameter SgmGuardMonitorParameter { get; private set; }

        /// <summary>
        /// Gets or sets the SGM reset on start parameter.
        /// </summary>
        /// <value>The SGM reset on start parameter.</value>
        public ISafetyParameter SgmResetOnStartParameter { get; private set; }

        /// <summary>
        /// Gets or sets the SGM auto reset parameter.
        /// </summary>
        /// <value>The SGM auto reset parameter.</value>
        public ISafetyParameter SgmAutoResetParameter { get; private set; }

        /// <summary>
        /// Gets or sets the SGM monitoring time.
        /// </summary>
        /// <value>The SGM monitoring time.</value>
        public ISafetyParameter SgmMonitoringTimeParameter { get; private set; }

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
        /// Initializes a new instance of the <see cref="FunctionSgm"/> class.
        /// </summary>
        /// <param name="functionTemplate">The function template.</param>
        /// <param name="functionNumber">The function number.</param>
        public FunctionSgm(FunctionTemplate functionTemplate, int functionNumber)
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
            this.ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(FunctionSgm.Sgm, this.Number, FunctionSgm.SActivate), this, true);
            this.SgmGuardMonitorParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(FunctionSgm.Sgm, this.Number, FunctionSgm.SGuardMonitoring), this, true);
            this.SgmGuardSwitchSelectorParameter1 = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(FunctionSgm.Sgm, this.Number, FunctionSgm.SGuardSwitch1), this, true);
            this.SgmGuardSwitchSelectorParameter2 = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(FunctionSgm.Sgm, this.Number, FunctionSgm.SGuardSwitch2), this, true);
            this.SgmAutoResetParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(FunctionSgm.Sgm, this.Number, FunctionSgm.SAutoReset), this, true);
            this.SgmResetOnStartParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(FunctionSgm.Sgm, this.Number, FunctionSgm.SStartReset), this, true);
            this.SgmMonitoringTimeParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(FunctionSgm.Sgm, this.Number, FunctionSgm.SMonitoringTime), this, true);
            this.ErrorOutputParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(FunctionSgm.Sgm, this.Number, FunctionSgm.SErrorOutput), this, true);
            // The diagnostic output comes from the factory's diagnostic generator, unlike the
            // error output, which is a plain safety parameter.
            this.DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(NameBuilder(FunctionSgm.Sgm, this.Number, FunctionSgm.SDiagnosticOutput), this, true);
            this.ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(FunctionSgm.Sgm, this.Number, FunctionSgm.SReady), this, true);
            this.SgmResetSelectorParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(FunctionSgm.Sgm, this.Number, FunctionSgm.SResetSelector), this, true);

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
            this.SgmResetOnStartParameter.HasBooleanMnemonics = true;

            // From here on, auto reset follows the reset input selector. Release and Dispose both
            // remove this handler, and removing it twice is harmless.
            this.SgmResetSelectorParameter.ParameterValueChanged += this.ResetSelectorParameterValueChanged;
            // This seeds auto reset from the current selector value, since the handler only sees
            // later changes. A selector value of exactly 0.001 turns auto reset on, and any other
            // value turns it off.
            this.SgmAutoResetParameter.Value = this.SgmResetSelectorParameter.Value == 0.001m;
            
            // The base activation runs only after auto reset has its seeded value.
            base.Activate(mainViewModel);
        }

        internal override void Release()
        {
            // The handler is detached after the base release, so selector changes made during that
            // release can still update auto reset.
            base.Release();
            this.SgmResetSelectorParameter.ParameterValueChanged -= this.ResetSelectorParameterValueChanged;
        }

        public override void Dispose()
        {
            // The handler is detached before the base dispose, so no auto reset update runs
            // against a disposed function.
            this.SgmResetSelectorParameter.ParameterValueChanged -= this.ResetSelectorParameterValueChanged;
            base.Dispose();
        }

        #region Abstract Class Members

        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                // The single Activate parameter forms the activation group for this function.
                return new[]
                    {
                        this.ActivateParameter
                    };
            }
        }

        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                // AutoReset, StartReset and MonitoringTime make up the attribute group. AutoReset
                // is derived from the reset selector, not set on its own.
                return new[]
                    {
                        this.SgmAutoResetParameter,
                        this.SgmResetOnStartParameter,
                        this.SgmMonitoringTimeParameter
                    };
            }
        }

        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                // ErrorOut, DiagnosticOut and ReadyOut are grouped here rather than with the
                // output selectors, because they are not OutputSelectorParameter.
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
                // Order is guard switch 1, guard switch 2, then reset. Consumers that index this
                // array depend on that order.
                return new[]
                {
                        SgmGuardSwitchSelectorParameter1,
                        SgmGuardSwitchSelectorParameter2,
                        SgmResetSelectorParameter
                };
            }
        }

        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                // SGM drives a single selectable output, GuardmonitoringOut.
                return new[]
                {
                    SgmGuardMonitorParameter
                };
            }
        }

        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // Diagnostics list the inputs, then the output, then the attributes and status
                // outputs. Activate and Ready are not included.
                List<ISafetyParameter> diagnosticItems = new List<ISafetyParameter>();
                // Inputs
                diagnosticItems.Add(SgmGuardSwitchSelectorParameter1);
                diagnosticItems.Add(SgmGuardSwitchSelectorParameter2);
                diagnosticItems.Add(SgmResetSelectorParameter);
                // Outputs
                diagnosticItems.Add(SgmGuardMonitorParameter);
                // Attributes
                diagnosticItems.Add(SgmAutoResetParameter);
                diagnosticItems.Add(SgmResetOnStartParameter);
                diagnosticItems.Add(SgmMonitoringTimeParameter);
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
            if (this.IsInitialised && this.SgmAutoResetParameter != null)
            {
                // Same rule as in Activate. A new selector value of exactly 0.001 gives 1, and
                // anything else gives 0.
                this.SgmAutoResetParameter.Value = e.NewValue == 0.001m ? 1 : 0;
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
