/*
 * Describes one eight-input AND safety function for the setup view. Initialise builds every
 * parameter from a fixed name through the main view model's parameter factory: one activate flag,
 * eight input selectors (A to H), one output selector, a diagnostic output and a ready flag. It
 * then activates the function if it is enabled. The overridden array properties sort these
 * parameters into the groups that FunctionBase declares: activate, attribute, miscellaneous,
 * inputs, outputs and diagnostics. Until Initialise has run, every property is null, so every
 * group array holds only nulls.
 */
using System.ComponentModel.Composition;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    ///——————————————————————————————————————————————————————————————————————————
    /// 
    /// <summary>
    ///     Services a And 8 Safety Function.
    /// </summary>
    /// 
    ///——————————————————————————————————————————————————————————————————————————
    public class FunctionAnd8 : FunctionBase
    {
        /// <summary>
        ///     Safety Function Param Constants
        /// </summary>
        private const string SActivate = "S8andActivate";
        /// <summary>
        /// Each input name is passed unchanged to GenerateInputSelectorParameter, one per input
        /// line A to H; changing a string changes which parameter the factory creates for that
        /// slot.
        /// </summary>
        private const string SInputA = "S8andInAInSource";
        private const string SInputB = "S8andInBInSource";
        private const string SInputC = "S8andInCInSource";
        private const string SInputD = "S8andInDInSource";
        private const string SInputE = "S8andInEInSource";
        private const string SInputF = "S8andInFInSource";
        private const string SInputG = "S8andInGInSource";
        private const string SInputH = "S8andInHInSource";
        private const string SOutput = "S8andOut";
        private const string SDiagnostics = "S8andDiagnosticOut";
        private const string SReady = "S8andReadyOut";

        /// <summary>
        /// Defines the LogManager.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #region properties

        #region safety paramters

        // Active
        public ISafetyParameter ActivateParameter { get; private set; }

        // Inputs 
        public InputSelectorParameter InputAParameter { get; private set; }
        /// <summary>
        /// All eight input properties are assigned only in Initialise, so they stay null if it is
        /// never called.
        /// </summary>
        public InputSelectorParameter InputBParameter { get; private set; }
        public InputSelectorParameter InputCParameter { get; private set; }
        public InputSelectorParameter InputDParameter { get; private set; }
        public InputSelectorParameter InputEParameter { get; private set; }
        public InputSelectorParameter InputFParameter { get; private set; }
        public InputSelectorParameter InputGParameter { get; private set; }
        public InputSelectorParameter InputHParameter { get; private set; }

        // Outputs 
        public OutputSelectorParameter OutputParameter { get; private set; }

        // Miscellaneous 
        public ISafetyParameter DiagnosticOutputParameter { get; private set; }
        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion safety paramters

        #endregion properties

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="functionTemplate"></param>
        /// <param name="functionNumber"></param>
        public FunctionAnd8(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
             
        }

        /// <summary>
        /// Initialises the Safety Function creating the parameters used.
        /// </summary>
        /// <param name="mainViewModel"></param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // The base initialisation runs before any parameter is created, so whatever
            // FunctionBase sets up from the main view model is in place for the factory calls that
            // follow.
            base.Initialise(mainViewModel);

            // Functionality
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SActivate, this, isCached: true);

            // Inputs 
            InputAParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputA, this, isCached: true);
            // Every factory call passes this function as owner and asks for a cached parameter.
            InputBParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputB, this, isCached: true);
            InputCParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputC, this, isCached: true);
            InputDParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputD, this, isCached: true);
            InputEParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputE, this, isCached: true);
            InputFParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputF, this, isCached: true);
            InputGParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputG, this, isCached: true);
            InputHParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(SInputH, this, isCached: true);

            // Output 
            OutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(SOutput, this, isCached: true);

            // Miscellaneous 
            DiagnosticOutputParameter = mainViewModel.ParameterFactory.GenerateDiagnosticParameter(SDiagnostics, this, isCached: true);
            // Ready comes from the plain safety-parameter factory method, while the diagnostic
            // output above uses GenerateDiagnosticParameter.
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(SReady, this, isCached: true);

            // The check comes after all eleven parameters are assigned, so Activate never sees a
            // null parameter. A disabled function is built but not activated.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        #region validation

        /// <summary>
        ///     Safety Parameters for Active Checking.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters
        {
            // Every getter here returns a new array on each read, so changing the returned array
            // never alters the function.
            get { return new[] { ActivateParameter }; }
        }

        /// <summary>
        ///     Safety Parameters that are classified as attribute parameters.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters
        {
            // The function has no attribute parameters and reports this as null rather than an
            // empty array, so any reader of this group must handle null.
            get { return null; }
        }

        /// <summary>
        ///     Safety Parameters that are not inputs or outputs.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            // Diagnostic output and ready are the only parameters that are neither inputs, outputs
            // nor activate.
            get { return new[] { DiagnosticOutputParameter, ReadyParameter }; }
        }

        /// <summary>
        ///     The input parameters for this function instance. E.g. for AND etc.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            // The array order A to H matches the order of the input constants above.
            get { return new[] { InputAParameter, InputBParameter, InputCParameter, InputDParameter, 
                                 InputEParameter, InputFParameter, InputGParameter, InputHParameter }; }
        }

        /// <summary>
        ///     The output parameters for this function instance. E.g. for AND etc.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            // A single output selector carries the AND result.
            get { return new[] { OutputParameter }; }
        }

        /// <summary>
        ///     Safety Parameters that are diagnostic parameters.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // The diagnostics group holds the eight inputs, the output and the diagnostic
                // output, ten entries in all. Activate and ready are left out.
                return new ISafetyParameter[] { InputAParameter, InputBParameter, InputCParameter, InputDParameter,
                               InputEParameter, InputFParameter, InputGParameter, InputHParameter,
                               OutputParameter,
                               DiagnosticOutputParameter };
            }
        }

        #endregion validation
    }
}
