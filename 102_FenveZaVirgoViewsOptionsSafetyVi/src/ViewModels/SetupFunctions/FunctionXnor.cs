using System;

using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// This function calculates the logical XNOR of two 
    /// inputs A and B and  sets the result into the specified output Q.
    /// The function will only operate if enabled.
    /// </summary>
    public class FunctionXnor : FunctionBase
    {
        #region Private Fields

        /// <summary>
        /// String to build the function name based on the number
        /// </summary>
        private const string SXnor = "Sxnor";

        /// <summary>
        /// String used to build the parameter starting with input "a"
        /// </summary>
        private const string SInputA = "InaInSource";

        /// <summary>
        /// String used to build the parameter starting with input "b"
        /// </summary>
        private const string SInputB = "InbInSource";

        /// <summary>
        /// String used to build the parameter starting with output "out"
        /// </summary>
        private const string SOutput = "Out";

        /// <summary>
        /// String used to build activate
        /// </summary>
        private const string SActivate = "Activate";

        /// <summary>
        /// String used to build the parameter starting with ready
        /// </summary>
        private const string SReady = "ReadyOut";

        /// <summary>
        /// Logger for this class
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the parameter relating to the Activate
        /// </summary>
        public ISafetyParameter ActivateParameter { get; private set; }

        /// <summary>
        /// Gets the parameter relating the Xnor input A selector
        /// </summary>
        public InputSelectorParameter InputSelectorAParameter { get; private set; }

        /// <summary>
        /// Gets the parameter relating the Xnor input B selector
        /// </summary>
        public InputSelectorParameter InputSelectorBParameter { get; private set; }

        /// <summary>
        /// Gets the parameter relating to the Xnor output
        /// </summary>
        public OutputSelectorParameter OutputParameter { get; private set; }

        /// <summary>
        /// Gets the parameter relating to the Ready Output
        /// </summary>
        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion

        #region Instance Constructor / Destructor

        /// <summary>
        /// Initializes a new instance of the FunctionXnor class.
        /// </summary>
        /// <param name="functionTemplate">The function template to which this instance complies</param>
        /// <param name="functionNumber">the function number</param>
        public FunctionXnor(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        #endregion

        #region Base class override methods

        /// <summary>
        /// Initialise this instance
        /// </summary>
        /// <param name="mainViewModel">The setup main view model main view model</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // The base class runs first so that Number and IsEnabled can be read when the XNOR
            // parameter names are built.
            base.Initialise(mainViewModel);

            // The XNOR name prefix is "Sxnor", and NameBuilder combines it with the function
            // number and each suffix.
            this.ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SXnor, this.Number, SActivate), this, true);

            this.OutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(SXnor, this.Number, SOutput), this, true);
            this.InputSelectorAParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SXnor, this.Number, SInputA), this, true);
            this.InputSelectorBParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(SXnor, this.Number, SInputB), this, true);

            this.ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(SXnor, this.Number, SReady), this, true);

            // Only an enabled XNOR function is activated, which also forces its activate parameter
            // on.
            if (this.IsEnabled == true)
            {
                this.Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Activate this instance by getting the appropriate set of parameters
        /// </summary>
        /// <param name="mainViewModel">Instance of main view model</param>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            // Activate is forced to one each time the function is activated, overwriting any value
            // the user chose, as in XOR.
            this.ActivateParameter.Value = PValue.OneValue;
            base.Activate(mainViewModel);
        }

        /// <summary>
        ///  Gets the list of activate safety parameters
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                return new ISafetyParameter[] { this.ActivateParameter };
            }
        }

        /// <summary>
        /// Returns null, not an empty array, because XNOR has no attribute parameters; callers must
        /// allow for null.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters
        {
            get { return null; }
        }

        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                return new ISafetyParameter[] { this.ReadyParameter };
            }
        }

        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                return new InputSelectorParameter[]
                {
                    this.InputSelectorAParameter,
                    this.InputSelectorBParameter
                };
            }
        }

        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                return new OutputSelectorParameter[]
                {
                    this.OutputParameter
                };
            }
        }

        /// <summary>
        /// The ready and activate parameters are left out of the diagnostics.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get 
            {
                return new ISafetyParameter[]
                {
                    this.InputSelectorAParameter,
                    this.InputSelectorBParameter,
                    this.OutputParameter,
                };
            }
        }
        #endregion
    }
}
