using NLog;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// Represents the XOR safety function in the SafetyViews context.
    /// Handles initialisation, activation, and safety parameter mapping for XOR logic.
    /// </summary>
    public class FunctionXor : FunctionBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        // Function-specific parameter name constants
        private const string SXor = "Sxor";
        /// <summary>
        /// The suffixes are shared with the other two-input logic functions, and only the prefix
        /// differs. NameBuilder combines prefix, Number and suffix into each name.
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
        /// Initializes a new instance of the <see cref="FunctionXor"/> class
        /// using the specified function template and function number.
        /// </summary>
        /// <param name="functionTemplate">The template that defines the XOR function’s properties and capabilities.</param>
        /// <param name="functionNumber">The function instance number used to differentiate between multiple XOR functions.</param>
        public FunctionXor(FunctionTemplate functionTemplate, int functionNumber) : base(functionTemplate, functionNumber)
        {
        }

        /// <summary>
        /// Initializes all parameters for the XOR function using the factory provided by the main view model.
        /// </summary>
        /// <param name="mainViewModel">The parent view model that provides the parameter factory.</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // Base initialisation runs first, before any of the parameter properties is set.
            base.Initialise(mainViewModel);

            // Number goes into every name, so XOR instances with different numbers request
            // different parameters. The activate parameter must exist before Activate writes to
            // it.
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SXor, Number, SActivate), this, true);
            OutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(SXor, Number, SOutput), this, true);
            InputSelectorAParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SXor, Number, SInputA), this, true);
            InputSelectorBParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SXor, Number, SInputB), this, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SXor, Number, SReady), this, true);

            // Activate runs only after all five parameters exist and only for enabled instances. A
            // disabled instance's activate value is not written here.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Activates the XOR function by setting its activate parameter to one before performing base activation.
        /// </summary>
        /// <param name="mainViewModel">The active setup main view model used during activation.</param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            ((IParameter)ActivateParameter).Value = (PValue)1m;
            // Base activation follows the write of 1 to the activate parameter, so it always finds
            // that value set. Repeated activation writes the same value again.
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Returns the activation parameters related to this XOR function.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters => new[] { ActivateParameter };

        /// <summary>
        /// XOR does not use any attribute parameters, so returns null.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters => null;

        /// <summary>
        /// Returns miscellaneous related parameters for the XOR function.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters => new[] { ReadyParameter };

        /// <summary>
        /// Provides access to all input selector parameters used by the XOR function.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters => new[] { InputSelectorAParameter, InputSelectorBParameter };

        /// <summary>
        /// Provides access to all output selector parameters used by the XOR function.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters => new[] { OutputParameter };

        /// <summary>
        /// Returns parameters relevant for diagnostics for the XOR function.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters => new ISafetyParameter[]
        {
            InputSelectorAParameter,
            InputSelectorBParameter,
            OutputParameter
        };
    }
}
