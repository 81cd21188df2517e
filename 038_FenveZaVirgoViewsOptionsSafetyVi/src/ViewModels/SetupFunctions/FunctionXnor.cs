using NLog;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// Represents the XNOR safety function in the SafetyViews context.
    /// Encapsulates initialization, activation, and safety parameter relationships for XNOR logic.
    /// </summary>
    public class FunctionXnor : FunctionBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();


        // Function-specific parameter name constants
        private const string SXnor = "Sxnor";
        /// <summary>
        /// The suffixes are shared with the other logic functions, so the prefix alone separates
        /// XNOR parameter names. Number is appended through NameBuilder.
        /// </summary>
        private const string SInputA = "InaInSource";
        private const string SInputB = "InbInSource";
        private const string SOutput = "Out";
        private const string SActivate = "Activate";
        private const string SReady = "ReadyOut";

        // Safety parameter references
        public ISafetyParameter ActivateParameter { get; private set; }
        public InputSelectorParameter InputSelectorAParameter { get; private set; }
        public InputSelectorParameter InputSelectorBParameter { get; private set; }
        public OutputSelectorParameter OutputParameter { get; private set; }
        public ISafetyParameter ReadyParameter { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionXnor"/> class
        /// using the specified function template and function number.
        /// </summary>
        /// <param name="functionTemplate">The template that defines the XNOR function’s properties and capabilities.</param>
        /// <param name="functionNumber">The function instance number used to differentiate between multiple XNOR functions.</param>
        public FunctionXnor(FunctionTemplate functionTemplate, int functionNumber) : base(functionTemplate, functionNumber)
        {
        }

        /// <summary>
        /// Initializes all parameters for the XNOR function using the factory provided by the main view model.
        /// </summary>
        /// <param name="mainViewModel">The parent view model that provides the parameter factory.</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // Base initialisation runs first, while the parameter properties are still null.
            base.Initialise(mainViewModel);

            // Every name is built with Number, so each XNOR instance binds to its own parameters.
            // Activate writes to the first of these, so it must exist before the IsEnabled check
            // below.
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SXnor, Number, SActivate), this, true);
            OutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(SXnor, Number, SOutput), this, true);
            InputSelectorAParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SXnor, Number, SInputA), this, true);
            InputSelectorBParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SXnor, Number, SInputB), this, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SXnor, Number, SReady), this, true);


            // The activate parameter is set to 1 only through Activate. At start-up that happens
            // only for enabled instances, so a disabled one keeps its stored value.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Activates the XNOR function by setting its activate parameter to one before performing base activation.
        /// </summary>
        /// <param name="mainViewModel">The active setup main view model used during activation.</param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            ((IParameter)ActivateParameter).Value = (PValue)1m;
            // This runs after the activate parameter has been set to 1, so the base sequence
            // already finds it at 1. Each activation writes 1 again, even when the value is
            // already 1.
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Returns the activation parameters related to this XNOR function.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters => new[] { ActivateParameter };

        /// <summary>
        /// XNOR does not use any attribute parameters, so returns null.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters => null;

        /// <summary>
        /// Returns miscellaneous related parameters for the XNOR function.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters => new[] { ReadyParameter };

        /// <summary>
        /// Provides access to all input selector parameters used by the XNOR function.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters => new[] { InputSelectorAParameter, InputSelectorBParameter };

        /// <summary>
        /// Provides access to all output selector parameters used by the XNOR function.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters => new[] { OutputParameter };

        /// <summary>
        /// Returns parameters relevant for diagnostics for the XNOR function.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters => new ISafetyParameter[]
        {
            InputSelectorAParameter,
            InputSelectorBParameter,
            OutputParameter
        };
    }
}
