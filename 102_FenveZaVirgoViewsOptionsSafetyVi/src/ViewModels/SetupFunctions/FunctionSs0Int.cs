/*
 * Configures a safe torque off setup function from drive safety parameters that Initialise creates
 * by name. The function has two forms. In the plain form, the STO command source is chosen
 * directly. The chained form applies when IsSs1Enabled is true, that is, when StoActivate and
 * Ss2Activate are both on. In that form, Activate routes the command through an AND block: its
 * input B is tied to the stopped output and its output feeds the STO command source. Release
 * undoes that wiring. The overridden parameter lists give the base class the parameter set for
 * each role, and their contents follow IsSs1Enabled.
 */
using System.Diagnostics.CodeAnalysis;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.State;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Diagnostics;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// A class representing a safe torque off setup function.
    /// </summary>
    public class FunctionSs0Int : FunctionBase
    {
        #region constants

        /// <summary>
        /// Names passed to the parameter factory, covering the STO group, the Ss2 pair, and the AND
        /// block that only the chained form uses.
        /// </summary>
        private const string StoActivate = "StoActivate";
        private const string StoControlSelector = "StoCtrlSource";
        private const string StoForceToSafe = "StoFtsSource";
        private const string StoDiagnostics = "StoDiagnosticOut";
        private const string StoReady = "StoReadyOut";
        private const string StoStatus = "StoStatus";

        private const string SsStopped = "Ss2DemandOut";
        private const string SsActivate = "Ss2Activate";

        private const string AndActivate = "Sand10Activate";
        private const string AndOutput = "Sand10Out";
        private const string AndInputA = "Sand10InaInSource";
        private const string AndInputB = "Sand10InbInSource";

        #endregion

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public InputSelectorParameter CommandSourceParameter { get; private set; }

        public InputSelectorParameter AndInputAParameter { get; private set; }

        public InputSelectorParameter ForceToSafeParameter { get; private set; }

        public OutputSelectorParameter StatusParameter { get; private set; }

        private ISafetyParameter StoActivateParameter { get; set; }

        private ISafetyParameter SsActivateParameter { get; set; }

        private ISafetyParameter AndActivateParameter { get; set; }

        private ISafetyParameter ReadyParameter { get; set; }

        private ISafetyParameter DiagnosticParameter { get; set; }

        private OutputSelectorParameter AndOutputParameter { get; set; }

        private OutputSelectorParameter StoppedParameter { get; set; }

        private InputSelectorParameter AndInputBParameter { get; set; }

        public FunctionSs0Int(FunctionTemplate functionTemplate, int functionNumber) : base(functionTemplate, functionNumber)
        {
            
        }

        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);

            // Every parameter is created before the enabled check below, because IsEnabled and
            // Activate both read them.
            this.StoActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(FunctionSs0Int.StoActivate,
                this,
                true);
            this.SsActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(FunctionSs0Int.SsActivate, 
                this,
                true);
            this.AndActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(FunctionSs0Int.AndActivate,
                this,
                true);

            this.ForceToSafeParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(FunctionSs0Int.StoForceToSafe,
                this,
                true);

            this.CommandSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(FunctionSs0Int.StoControlSelector, 
                this,
                true);

            this.ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(FunctionSs0Int.StoReady,
                this,
                true);
            this.DiagnosticParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(FunctionSs0Int.StoDiagnostics,
                this,
                true);

            this.AndInputAParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(FunctionSs0Int.AndInputA,
                this,
                true);
            this.AndInputBParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(FunctionSs0Int.AndInputB,
                this,
                true);
            this.AndOutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(FunctionSs0Int.AndOutput,
                this,
                true);
            this.StoppedParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(FunctionSs0Int.SsStopped,
                this,
                true);

            this.StatusParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(FunctionSs0Int.StoStatus,
                this,
                true);

            // A function that is already enabled is wired up immediately; otherwise its parameters
            // exist but are left unconnected.
            if (this.IsEnabled)
            {
                this.Activate(mainViewModel);
            }
        }

        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // In the chained form, the command source is set to the AND output's address and the
            // two are linked both ways. AND input B is pinned to the stopped output in the same
            // way, and the AND block is switched on with 1. Input A takes the command source's
            // caption and tooltip and is registered as an input, so the user picks the command
            // source there.
            if (IsSs1Enabled)
            {
                this.CommandSourceParameter.Value = this.AndOutputParameter.Address;
                this.CommandSourceParameter.InternalConnection = this.AndOutputParameter;
                this.AndOutputParameter.InternalConnection = this.CommandSourceParameter;

                this.AndInputBParameter.Value = this.StoppedParameter.Address;
                this.AndInputBParameter.InternalConnection = this.StoppedParameter;
                this.StoppedParameter.InternalConnection = this.AndInputBParameter;

                this.AndActivateParameter.Value = decimal.One;

                this.AndInputAParameter.OverrideCaption = this.CommandSourceParameter.Caption;
                this.AndInputAParameter.OverrideToolTip = this.CommandSourceParameter.ToolTip;

                this.AddInput(this.AndInputAParameter);
            }

            this.StoActivateParameter.Context = this;
            this.AndActivateParameter.Context = this;
            this.CommandSourceParameter.Context = this;

            base.Activate(mainViewModel);
        }

        internal override void Release()
        {
            // Both states are captured before base.Release runs, so the undo below depends on the
            // state at entry. Nothing is undone when the function was not enabled or was in the
            // plain form.
            bool ss1Enabled = this.IsSs1Enabled;
            bool functionIsEnabled = this.IsEnabled;

            base.Release();
            
            if (functionIsEnabled)
            {
                if (ss1Enabled)
                {
                    // Reverses Activate: the AND inputs return to their defaults, input B is
                    // disconnected, and input A's caption and tooltip overrides are cleared.
                    this.AndInputAParameter.DefaultValue();
                    this.AndInputBParameter.DefaultValue();
                    this.AndInputBParameter.InternalConnection = null;
                    this.AndInputAParameter.OverrideCaption = string.Empty;
                    this.AndInputAParameter.OverrideToolTip = string.Empty;

                    // The command source is then linked directly to the stopped output in both
                    // directions, while the AND output is unlinked. Force-to-safe is reset, and
                    // three parameters take the stopped output's context in place of this
                    // function.
                    this.CommandSourceParameter.Value = this.StoppedParameter.Address;
                    this.CommandSourceParameter.InternalConnection = this.StoppedParameter;
                    this.StoppedParameter.InternalConnection = this.CommandSourceParameter;
                    this.AndOutputParameter.InternalConnection = null;
                    this.ForceToSafeParameter.DefaultValue();

                    this.CommandSourceParameter.Context = this.StoppedParameter.Context;
                    this.ForceToSafeParameter.Context = this.StoppedParameter.Context;
                    this.StoActivateParameter.Context = this.StoppedParameter.Context;
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override bool IsEnabled
        {
            get
            {
                // Enabled when STO is on and the Ss2 and AND activate values agree. STO on with
                // both of them off is the plain form, and STO on with both on is the chained form.
                // STO on with only one of them on is not enabled. The property is false until
                // Initialise has created the parameters.
                bool result = false;
                if (this.StoActivateParameter != null &&
                    this.SsActivateParameter != null &&
                    this.AndActivateParameter != null)
                {
                    if (this.StoActivateParameter.Value.AsBool)
                    {
                        if (this.SsActivateParameter.Value.AsBool == this.AndActivateParameter.Value.AsBool)
                        {
                            result = true;
                        }
                    }
                }
                return result;
            }
        }

        public bool IsSs1Enabled
        {
            get
            {
                // Ignores the AND activate value, so this can be true while IsEnabled is false;
                // for example, with STO and Ss2 on and AND off.
                bool result = false;
                if (this.StoActivateParameter != null &&
                    this.SsActivateParameter != null)
                {
                    if (this.StoActivateParameter.Value.AsBool)
                    {
                        if (this.SsActivateParameter.Value.AsBool)
                        {
                            result = true;
                        }
                    }
                }
                return result;
            }
        }

        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                // The chained form is activated through the AND block, and the plain form through
                // STO itself.
                if (this.IsSs1Enabled)
                {
                    return new ISafetyParameter[] { this.AndActivateParameter };
                }
                else
                {
                    return new ISafetyParameter[] { this.StoActivateParameter };
                }
            }
        }

        protected override ISafetyParameter[] ActivateParametersInstanceCodes
        {
            get
            {
                if (this.IsSs1Enabled)
                {
                    return new ISafetyParameter[] { this.AndActivateParameter };
                }

                // Null in the plain form; AttributeParameters and
                // OutputSelectorParametersRequiringValidation are always null.
                return null;
            }
        }

        protected override ISafetyParameter[] AttributeParameters
        {
            get { return null; }
        }

        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                // In the chained form, the internally wired parameters, including STO activate and
                // the command source, are listed here together with diagnostics and ready; the
                // plain form lists only diagnostics and ready.
                if (this.IsSs1Enabled)
                {
                    return new ISafetyParameter[] { this.CommandSourceParameter,
                    this.StoActivateParameter,
                    this.AndInputBParameter, // locked out for safety reasons
                    this.AndOutputParameter, // exclude from stop function wiring for safety reasons

                    this.DiagnosticParameter,
                    this.ReadyParameter,};
                }

                return new ISafetyParameter[] { this.DiagnosticParameter,
                this.ReadyParameter, };
            }
        }

        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                // In the chained form, AND input A stands in for the command source, which is
                // already fed by the AND output.
                if (this.IsSs1Enabled)
                {
                    return new InputSelectorParameter[] { this.AndInputAParameter, this.ForceToSafeParameter };
                }
                else
                {
                    return new InputSelectorParameter[] { this.CommandSourceParameter, this.ForceToSafeParameter };
                }
            }
        }

        protected override InputSelectorParameter[] InputSelectorParametersPredecessors
        {
            get
            {
                if (this.IsSs1Enabled)
                {
                    // Adds AND input B for the chained form, which the user-facing input list
                    // leaves out.
                    return new InputSelectorParameter[] { this.AndInputAParameter,this.AndInputBParameter, this.ForceToSafeParameter };
                }
                else
                {
                    return new InputSelectorParameter[] { this.CommandSourceParameter, this.ForceToSafeParameter };
                }
            }
        }

        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get { return new OutputSelectorParameter[] { this.StatusParameter }; }
        }

        /// <summary>
        /// Get output selectors which should be validated to ensure correct functionality.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get { return null; }
        }
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // Covers the whole signal path of the active form, from the inputs through the
                // command source to status and diagnostics.
                if (this.IsSs1Enabled)
                {
                    return new ISafetyParameter[] { this.AndInputAParameter, this.AndInputBParameter, this.AndOutputParameter, this.CommandSourceParameter, 
                    this.ForceToSafeParameter,this.StatusParameter, this.DiagnosticParameter };
                }
                else
                {
                    return new ISafetyParameter[] { this.CommandSourceParameter, this.ForceToSafeParameter, this.StatusParameter, this.DiagnosticParameter };
                }
            }
        }
    }
}
