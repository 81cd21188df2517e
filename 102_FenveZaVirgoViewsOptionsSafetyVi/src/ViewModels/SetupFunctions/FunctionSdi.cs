using NLog;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// SDI specialisation of <see cref="FunctionBase"/>. This defines the behaviour and structure of
    /// the SDI function and holds the function specific <see cref="ISafetyParameter"/>s.
    /// </summary>
    public class FunctionSdi : FunctionBase
    {
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        #region Internal Constants

        private const string Sdi = "Sd";
        private const string SOutput = "Out";
        private const string SDirection = "Direction";
        private const string STolerance = "OppositeDistanceTolerance";
        private const string SActivate = "Activate";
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
        /// Gets the SDI direction parameter.
        /// </summary>
        /// <value>
        /// The SDI direction parameter.
        /// </value>
        public ISafetyParameter SdiDirectionParameter { get; private set; }

        /// <summary>
        /// Gets the SDI tolerance parameter.
        /// </summary>
        /// <value>
        /// The SDI tolerance parameter.
        /// </value>
        public ISafetyParameter SdiToleranceParameter { get; private set; }

        /// <summary>
        /// Gets the SDI output parameter.
        /// </summary>
        /// <value>
        /// The SDI output parameter.
        /// </value>
        public OutputSelectorParameter SdiOutputParameter { get; private set; }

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
        /// Initializes a new instance of the <see cref="FunctionSdi"/> class.
        /// </summary>
        /// <param name="functionTemplate">The function template.</param>
        /// <param name="functionNumber">The function number.</param>
        public FunctionSdi(FunctionTemplate functionTemplate, int functionNumber) 
            : base(functionTemplate, functionNumber)
        {
        }

        /// <summary>
        /// Initialises the function and sets up the underlying <see cref="ISafetyParameter"/>s.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // The base is initialised first so that Number is ready before NameBuilder uses it.
            base.Initialise(mainViewModel);

            // Parameter names use the "Sd" prefix, not "Sdi", together with the function number
            // and a suffix.
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Sdi, Number, SActivate), this, true);
            SdiOutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(
                NameBuilder(Sdi, Number, SOutput), this, true);
            SdiToleranceParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Sdi, Number, STolerance), this, true);
            // The direction is generated as an enum radio parameter, and null is passed for the
            // argument that follows the owner.
            SdiDirectionParameter = mainViewModel.ParameterFactory.GenerateEnumRadioParameter(
                NameBuilder(Sdi, Number, SDirection), this, null, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(
                NameBuilder(Sdi, Number, SReady), this, true);

            // Only enabled functions are activated here. SDI adds no handlers of its own, so
            // activation comes down to the base behaviour.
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
                // These groupings feed the setup screens and are rebuilt as new arrays on each
                // get.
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
                    SdiToleranceParameter, 
                    SdiDirectionParameter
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
                return new[]
                {
                    ReadyParameter
                };
            }
        }

        /// <summary>
        /// Gets the input selector parameters.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            // SDI has no input selectors and returns null instead of an empty array, so callers
            // must check for null before iterating.
            get { return null; }
        }

        /// <summary>
        /// Gets the output selector parameters.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            // SDI does not override OutputSelectorParametersRequiringValidation, so whether its
            // output is validated depends on the base implementation.
            get
            {
                return new[] { SdiOutputParameter };
            }
        }

        /// <summary>
        /// Gets the diagnostics parameters.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // ActivateParameter and ReadyParameter are left out of the diagnostics set.
                return new[]
                    {
                        SdiOutputParameter,
                        SdiToleranceParameter,
                        SdiDirectionParameter
                    };
            }
        }
    }
}
