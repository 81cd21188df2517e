using NLog;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// Represents a NAND safety function in the SafetyViews context.
    /// Handles initialization, activation, and safety parameter mapping.
    /// </summary>
    public class FunctionNand : FunctionBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        // Function-specific parameter name constants
        private const string SNand = "Snand";
        /// <summary>
        /// The suffixes match those of the other two-input logic functions, and only the prefix
        /// differs. Each full name is built from prefix, Number and suffix.
        /// </summary>
        private const string SInputA = "InaInSource";
        private const string SInputB = "InbInSource";
        private const string SOutput = "Out";
        private const string SActivate = "Activate";
        private const string SReady = "ReadyOut";

        // Properties containing references to the function’s safety parameters
        public ISafetyParameter ActivateParameter { get; private set; }
        public InputSelectorParameter InputSelectorAParameter { get; private set; }
        public InputSelectorParameter InputSelectorBParameter { get; private set; }
        public OutputSelectorParameter OutputParameter { get; private set; }
        public ISafetyParameter ReadyParameter { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionNand"/> class
        /// using the specified function template and function number.
        /// </summary>
        /// <param name="functionTemplate">The template that defines the NAND function’s properties and capabilities.</param>
        /// <param name="functionNumber">The function instance number used to differentiate between multiple NAND functions.</param>
        public FunctionNand(FunctionTemplate functionTemplate, int functionNumber) : base(functionTemplate, functionNumber)
        {
        }

        /// <summary>
        /// Initializes all parameters for the NAND function using the factory provided by the main view model.
        /// </summary>
        /// <param name="mainViewModel">The parent view model that provides the parameter factory.</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // Base initialisation runs first, while the parameter properties are still null.
            base.Initialise(mainViewModel);

            // Number goes into every name, so NAND instances with different numbers request
            // different parameters. The output is created before the inputs; this order does not
            // affect the order of the lists below.
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SNand, Number, SActivate), this, true);
            OutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(SNand, Number, SOutput), this, true);
            InputSelectorAParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SNand, Number, SInputA), this, true);
            InputSelectorBParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SNand, Number, SInputB), this, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SNand, Number, SReady), this, true);

            // Activate is reached only after all five parameters exist. A disabled instance is not
            // activated here.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Activates the NAND function by continuing the base activation sequence.
        /// </summary>
        /// <param name="mainViewModel">The active setup main view model used during activation.</param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // Only the base sequence runs. The activate parameter's value is left as it is, so
            // activation does not change it.
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Returns the activation parameters belonging to this function.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters => new[] { ActivateParameter };

        /// <summary>
        /// NAND does not use attribute parameters, so it returns null.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters => null;

        /// <summary>
        /// Returns miscellaneous related parameters such as ready state.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters => new[] { ReadyParameter };

        /// <summary>
        /// Provides access to all input selector parameters used by the NAND function.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters => new[] { InputSelectorAParameter, InputSelectorBParameter };

        /// <summary>
        /// Provides access to all output selector parameters used by the NAND function.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters => new[] { OutputParameter };

        /// <summary>
        /// Returns parameters relevant for diagnostics.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters => new ISafetyParameter[]
        {
            InputSelectorAParameter,
            InputSelectorBParameter,
            OutputParameter
        };
    }
}
