/*
 * Sets up an eight-input AND block for the safety setup view by creating its parameters from fixed
 * names and grouping them for the base class. The constructor only hands the template and number
 * to FunctionBase. Initialise must run before any parameter property holds a value, because each
 * parameter is created there through the main view model's parameter factory. After creating them,
 * Initialise activates the block only if it is enabled. The group properties build a new array on
 * each read, so they return the current parameter instances, and before Initialise the arrays
 * contain nulls.
 */
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using NLog;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// And logic block with 8 inputs.
    /// </summary>
    public class FunctionAnd8 : FunctionBase
    {
        #region Fields

        /// <summary> The logger. </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary> S8andActivate </summary>
        private const string SActivate = "S8andActivate";

        /// <summary> S8andInAInSource </summary>
        private const string SInputA = "S8andInAInSource";

        /// <summary> S8andInBInSource </summary>
        private const string SInputB = "S8andInBInSource";

        /// <summary> S8andInCInSource </summary>
        private const string SInputC = "S8andInCInSource";

        /// <summary> S8andInDInSource </summary>
        private const string SInputD = "S8andInDInSource";

        /// <summary> S8andInEInSource </summary>
        private const string SInputE = "S8andInEInSource";

        /// <summary> S8andInFInSource </summary>
        private const string SInputF = "S8andInFInSource";

        /// <summary> S8andInGInSource </summary>
        private const string SInputG = "S8andInGInSource";

        /// <summary> S8andInHInSource </summary>
        private const string SInputH = "S8andInHInSource";

        /// <summary> S8andOut </summary>
        private const string SOutput = "S8andOut";

        /// <summary> S8andDiagnosticOut </summary>
        private const string SDiagnostics = "S8andDiagnosticOut";

        /// <summary> S8andReadyOut </summary>
        private const string SReady = "S8andReadyOut";

        #endregion

        #region Properties

        /// <summary> Gets ActivateParameter. </summary>
        public ISafetyParameter ActivateParameter { get; private set; }
        
        /// <summary> Gets InputAParameter. </summary>
        public InputSelectorParameter InputAParameter { get; private set; }

        /// <summary> Gets InputBParameter. </summary>
        public InputSelectorParameter InputBParameter { get; private set; }

        /// <summary> Gets InputCParameter. </summary>
        public InputSelectorParameter InputCParameter { get; private set; }

        /// <summary> Gets InputDParameter. </summary>
        public InputSelectorParameter InputDParameter { get; private set; }

        /// <summary> Gets InputEParameter. </summary>
        public InputSelectorParameter InputEParameter { get; private set; }

        /// <summary> Gets InputFParameter. </summary>
        public InputSelectorParameter InputFParameter { get; private set; }

        /// <summary> Gets InputGParameter. </summary>
        public InputSelectorParameter InputGParameter { get; private set; }

        /// <summary> Gets InputHParameter. </summary>
        public InputSelectorParameter InputHParameter { get; private set; }

        /// <summary> Gets OutputParameter. </summary>
        public OutputSelectorParameter OutputParameter { get; private set; }

        /// <summary> Gets DiagnosticOutputParameter. </summary>
        public ISafetyParameter DiagnosticOutputParameter { get; private set; }

        /// <summary> Gets ReadyParameter. </summary>
        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the block without parameters; every parameter property stays null until
        /// Initialise is called with the main view model.
        /// </summary>
        public FunctionAnd8(FunctionTemplate functionTemplate, int functionNumber) 
            : base(functionTemplate, functionNumber)
        {            
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // The base class is initialised first, before any parameter is generated from the same
            // main view model's factory.
            base.Initialise(mainViewModel);

            // Each parameter is generated from its fixed name constant with this block as owner.
            // The factory method used sets the returned type: activate and ready come back as
            // plain safety parameters, the inputs as input selectors, the output as an output
            // selector, and the diagnostic entry comes from the diagnostic generator.
            this.ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SActivate, this, true);
            // Inputs A to H are created in the same order that InputSelectorParameters and
            // DiagnosticsParameters later list them.
            this.InputAParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputA, this, true);
            this.InputBParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputB, this, true);
            this.InputCParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputC, this, true);
            this.InputDParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputD, this, true);
            this.InputEParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputE, this, true);
            this.InputFParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputF, this, true);
            this.InputGParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputG, this, true);
            this.InputHParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputH, this, true);
            // The single output is an output selector, so it is the only entry that
            // OutputSelectorParameters returns.
            this.OutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SOutput, this, true);
            this.DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SDiagnostics, this, true);
            this.ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SReady, this, true);

            // Activation is placed after all twelve parameters are generated, so no property is
            // still null when it runs. A disabled block is initialised but not activated.
            if (this.IsEnabled)
            {
                this.Activate(mainViewModel);
            }
        }

        #endregion

        #region Parameter Properties

        /// <inheritdoc />
        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                // Only the activate parameter belongs to the activation group.
                return new ISafetyParameter[]
                    {
                        this.ActivateParameter
                    };
            }
        }
        
        /// <inheritdoc />
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                // The AND block has no attribute settings, so this group is null rather than an
                // empty array, and any reader must allow for null.
                return null;
            }
        }

        /// <inheritdoc />
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                // Diagnostic output and ready are the block's miscellaneous parameters; neither is
                // an input or output selector.
                return new ISafetyParameter[]
                    {
                        this.DiagnosticOutputParameter,
                        this.ReadyParameter
                    };
            }
        }

        /// <inheritdoc />
        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                // All eight inputs are offered as input selectors, in order A to H.
                return new[]
                    {
                        this.InputAParameter,
                        this.InputBParameter,
                        this.InputCParameter,
                        this.InputDParameter,
                        this.InputEParameter,
                        this.InputFParameter,
                        this.InputGParameter,
                        this.InputHParameter
                    };
            }
        }

        /// <inheritdoc />
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                // The block drives exactly one output.
                return new[]
                    {
                        this.OutputParameter
                    };
            }
        }

        /// <inheritdoc/>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // Diagnostics cover the eight inputs, the output and the diagnostic output. The
                // activate and ready parameters are left out.
                return new ISafetyParameter[]
                    {
                        this.InputAParameter,
                        this.InputBParameter,
                        this.InputCParameter,
                        this.InputDParameter,
                        this.InputEParameter,
                        this.InputFParameter,
                        this.InputGParameter,
                        this.InputHParameter,
                        this.OutputParameter,
                        this.DiagnosticOutputParameter
                    };
            }
        }

        #endregion
    }
}
