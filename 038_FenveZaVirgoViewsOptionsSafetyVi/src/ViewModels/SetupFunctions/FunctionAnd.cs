using NLog;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// Represents the AND safety function in the SafetyViews context. This function has two inputs and one output and is used for logical safety operations.
    /// </summary>
    public class FunctionAnd : FunctionBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        // Define parameter name constants specific to this function
        private const string SAnd = "Sand";
        /// <summary>
        /// These suffixes are the same as those of the other two-input logic functions. Only the
        /// prefix passed to NameBuilder sets AND names apart.
        /// </summary>
        private const string SInputA = "InaInSource";
        private const string SInputB = "InbInSource";
        private const string SOutput = "Out";
        private const string SActivate = "Activate";
        private const string SReady = "ReadyOut";

        // Properties representing the function's safety parameters
        public ISafetyParameter ActivateParameter { get; private set; }
        public InputSelectorParameter InputSelectorAParameter { get; private set; }
        public InputSelectorParameter InputSelectorBParameter { get; private set; }
        public OutputSelectorParameter OutputParameter { get; private set; }
        public ISafetyParameter ReadyParameter { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionAnd"/> class
        /// using the provided function template and instance number.
        /// </summary>
        /// <param name="functionTemplate">The template that defines the AND function’s characteristics and capabilities.</param>
        /// <param name="functionNumber">The function instance number used to distinguish between multiple AND functions.</param>
        public FunctionAnd(FunctionTemplate functionTemplate, int functionNumber) : base(functionTemplate, functionNumber)
        {
        }

        /// <summary>
        /// Initializes the safety parameters of the function using the parameter factory provided by the main view model.
        /// </summary>
        /// <param name="mainViewModel">The main view model that provides the parameter factory.</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // Base initialisation runs first, before any of the properties below has been
            // assigned.
            base.Initialise(mainViewModel);

            // Each name includes Number, so two AND instances with different numbers get separate
            // parameter sets. The activate parameter is created first, then the output, both
            // inputs and the ready output.
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SAnd, Number, SActivate), this, true);
            OutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(SAnd, Number, SOutput), this, true);
            InputSelectorAParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SAnd, Number, SInputA), this, true);
            InputSelectorBParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SAnd, Number, SInputB), this, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SAnd, Number, SReady), this, true);


            // All five parameters must exist before this point. A disabled instance is not
            // activated during initialisation.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Activates the AND function by executing the base activation logic.
        /// </summary>
        /// <param name="mainViewModel">The main view model used to perform the activation.</param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // Nothing is added to the base sequence. The activate parameter is not written, so its
            // current value is kept.
            base.Activate(mainViewModel);
        }

        /// <summary>
        /// Gets the collection of activation parameters related to this function.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters => new[] { ActivateParameter };

        /// <summary>
        /// The AND function has no attribute parameters, so returns null.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters => null;

        /// <summary>
        /// Gets miscellaneous parameters such as the ready output for the AND function.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters => new[] { ReadyParameter };

        /// <summary>
        /// Gets the input selectors used by the AND function.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters => new[] { InputSelectorAParameter, InputSelectorBParameter };

        /// <summary>
        /// Gets the output selectors used by the AND function.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters => new[] { OutputParameter };

        /// <summary>
        /// Gets parameters used for diagnostics.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters => new ISafetyParameter[]
        {
            InputSelectorAParameter,
            InputSelectorBParameter,
            OutputParameter
        };
    }
}
