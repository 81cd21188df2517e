using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// SSM specialisation of <see cref="FunctionBase"/>. This defines the behaviour and structure of
    /// the SSM function and holds the function specific <see cref="ISafetyParameter"/>s.
    /// </summary>
    public class FunctionSsm : FunctionBase
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        #region Internal Constants

        private const string Ssm = "Ssm";
        private const string SOutput = "Out";
        private const string SSpeedUnderrideSource = "SpeedUnderrideSource";
        private const string SActivate = "Activate";
        private const string SSafeSpeed = "SafeSpeed";
        private const string SSpeedUnderrideMultiplier = "SpeedUnderrideMultiplier";
        private const string SReady = "ReadyOut";

        #endregion

        #region Public Properties

        #region Parameters

        /// <summary>
        /// Gets the activate parameter.
        /// </summary>
        /// <value>
        /// The activate parameter.
        /// </value>
        public ISafetyParameter ActivateParameter { get; private set; }

        /// <summary>
        /// Gets the SSM out parameter.
        /// </summary>
        /// <value>
        /// The SSM out parameter.
        /// </value>
        public OutputSelectorParameter SsmOutputParameter { get; private set; }

        /// <summary>
        /// Gets the input selector parameter.
        /// </summary>
        /// <value>
        /// The input selector parameter.
        /// </value>
        public InputSelectorParameter SsmSpeedUnderrideSourceParameter { get; private set; }

        /// <summary>
        /// Gets the SSM safe speed parameter.
        /// </summary>
        /// <value>
        /// The SSM safe speed parameter.
        /// </value>
        public ISafetyParameter SsmSafeSpeedParameter { get; private set; }

        /// <summary>
        /// Gets the SSM speed underride multiplier parameter.
        /// </summary>
        public ISafetyParameter SsmSpeedUnderrideMultiplierParameter { get; private set; }

        /// <summary>
        /// Gets the ready out parameter.
        /// </summary>
        /// <value>
        /// The ready safety parameter.
        /// </value>
        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionSsm"/> class.
        /// </summary>
        /// <param name="functionTemplate">The function template.</param>
        /// <param name="functionNumber">The function number.</param>
        public FunctionSsm(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        /// <summary>
        /// Initialises the function and sets up the underlying <see cref="ISafetyParameter"/>s.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // The base is initialised first so that Number is ready before the parameter names are
            // built.
            base.Initialise(mainViewModel);

            // Names combine the "Ssm" prefix, the function number and a suffix, which keeps each
            // numbered SSM instance bound to its own parameters.
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Ssm, Number, SActivate), this, true);

            // This speed underride source is the only input selector SSM has, and it is what
            // InputSelectorParameters exposes.
            SsmSpeedUnderrideSourceParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(
                NameBuilder(Ssm, Number, SSpeedUnderrideSource), this, true);
                    
            SsmOutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(
                NameBuilder(Ssm, Number, SOutput), this, true);

            SsmSafeSpeedParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Ssm, Number, SSafeSpeed), this, true);

            // The multiplier is created alongside the safe speed and grouped with it as an
            // attribute parameter on the setup screens.
            SsmSpeedUnderrideMultiplierParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Ssm, Number, SSpeedUnderrideMultiplier),
                this,
                true);

            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Ssm, Number, SReady), this, true);

            // Activation runs only for enabled functions. SSM hooks no handlers of its own, so it
            // needs no Release or Dispose override.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Activate the function and hook up the event handlers and validation.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // do this after activation as this may cause validation
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Gets the activate parameters.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                // These arrays are rebuilt on each get, so a caller cannot change the function's
                // parameters through them.
                return new[] { ActivateParameter };
            }
        }

        /// <summary>
        /// Gets the attribute parameters.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                return new[]
                    {
                        SsmSafeSpeedParameter,
                        SsmSpeedUnderrideMultiplierParameter
                    };
            }
        }

        /// <summary>
        /// Gets the miscellaneous parameters.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                return new[] { ReadyParameter };
            }
        }

        /// <summary>
        /// Gets the input selector parameters.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                // Unlike SDI, SSM returns a one-element array here, so callers iterating the
                // selectors get its speed underride source.
                return new[] { SsmSpeedUnderrideSourceParameter };
            }
        }

        /// <summary>
        /// Gets the output selector parameters.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                return new[] { SsmOutputParameter };
            }
        }

        /// <summary>
        /// Gets the output selector parameters requiring validation.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get
            {
                // The single SSM output is both offered for selection and subject to output
                // selector validation.
                return new[] { SsmOutputParameter };
            }
        }

        /// <summary>
        /// Gets the diagnostics parameters.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // ActivateParameter and ReadyParameter are left out of the diagnostics set, while
                // the underride source is included.
                return new[]
                    {
                        SsmSpeedUnderrideSourceParameter,
                        SsmOutputParameter,
                        SsmSafeSpeedParameter,
                        SsmSpeedUnderrideMultiplierParameter
                    };
            }
        }
    }
}
