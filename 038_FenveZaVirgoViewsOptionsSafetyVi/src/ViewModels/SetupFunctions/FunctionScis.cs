/*
 * Configures a function that supplies up to four constant integer values through output selectors,
 * pairing each of four outputs with a constant parameter. Initialise builds the eight numbered
 * parameter names with NameBuilder from the Scis prefix, an index from 1 to 4 and a suffix. It
 * forms the activate and ready names by plain concatenation, then activates the function only when
 * it is enabled. The function has no inputs. Its four outputs are listed both as ordinary output
 * selectors and as outputs meant only for commissioning. Validation requires at least one output
 * to have a selected input, and even then it adds an informational note that the function is for
 * commissioning only.
 */
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using NLog;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// Set constant integer values to proper <see cref="OutputSelectorParameter"/>.
    /// </summary>
    /// <remarks>Up to a total of 4 constant integer values in a Scis function.</remarks>
    public class FunctionScis : FunctionBase
    {
        #region Fields

        /// <summary> The logger. </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary> Scis </summary>
        private const string Scis = "Scis";

        /// <summary> Scis Output Constant Part in parameter name. </summary>
        private const string SConstant = "outConst";

        /// <summary> Scis Output Part in parameter name. </summary>
        private const string SOutput = "val";


        /// <summary> ScisActivate. </summary>
        private const string SActivate = "Activate";

        /// <summary> ScisReadyOut </summary>
        private const string SReady = "ReadyOut";

        #endregion

        #region Properties

        /// <summary> Gets ActivateParameter. </summary>
        public ISafetyParameter ActivateParameter { get; private set; }

        /// <summary> Gets Output1Parameter. </summary>
        public OutputSelectorParameter Output1Parameter { get; private set; }

        /// <summary> Gets Output2Parameter. </summary>
        public OutputSelectorParameter Output2Parameter { get; private set; }

        /// <summary> Gets Output3Parameter. </summary>
        public OutputSelectorParameter Output3Parameter { get; private set; }

        /// <summary> Gets Output4Parameter. </summary>
        public OutputSelectorParameter Output4Parameter { get; private set; }


        /// <summary> Gets Constant1Parameter. </summary>
        public ISafetyParameter Constant1Parameter { get; private set; }

        /// <summary> Gets Constant2Parameter. </summary>
        public ISafetyParameter Constant2Parameter { get; private set; }

        /// <summary> Gets Constant3Parameter. </summary>
        public ISafetyParameter Constant3Parameter { get; private set; }

        /// <summary> Gets Constant4Parameter. </summary>
        public ISafetyParameter Constant4Parameter { get; private set; }


        /// <summary> Gets ReadyParameter. </summary>
        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Only passes the template and number to the base; every parameter property stays null
        /// until Initialise runs.
        /// </summary>
        public FunctionScis(FunctionTemplate functionTemplate, int functionNumber) 
            : base(functionTemplate, functionNumber)
        {            
        }

        #endregion

        #region Methods

        /// <inheritdoc/>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // Base initialisation runs before any parameter is generated.
            base.Initialise(mainViewModel);

            // Outputs take the suffix in SOutput and constants the suffix in SConstant, with the
            // same index tying output n to constant n.
            this.Output1Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(this.NameBuilder(Scis, 1, SOutput), this, true);
            this.Output2Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(this.NameBuilder(Scis, 2, SOutput), this, true);
            this.Output3Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(this.NameBuilder(Scis, 3, SOutput), this, true);
            this.Output4Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(this.NameBuilder(Scis, 4, SOutput), this, true);
            this.Constant1Parameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(this.NameBuilder(Scis, 1, SConstant), this, true);
            this.Constant2Parameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(this.NameBuilder(Scis, 2, SConstant), this, true);
            this.Constant3Parameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(this.NameBuilder(Scis, 3, SConstant), this, true);
            this.Constant4Parameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(this.NameBuilder(Scis, 4, SConstant), this, true);

            // The activate and ready names are not numbered. They are the Scis prefix joined
            // directly to the suffix, giving ScisActivate and ScisReadyOut.
            this.ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(Scis + SActivate, this, true);
            this.ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(Scis + SReady, this, true);

            // All ten parameters exist before activation, and a disabled function is not
            // activated.
            if (this.IsEnabled)
            {
                this.Activate(mainViewModel);
            }
        }

        #endregion

        #region Validations
        
        /// <inheritdoc />
        protected override bool AttributeValidation()
        {
            // The result starts as valid and becomes false only when no connection is found.
            bool isValid = true;

            // Set by the first non-null selected input found on any output. It ends both loops, so
            // the informational note is added at most once.
            bool foundOutputConnection = false;
            foreach (OutputSelectorParameter osp in this.OutputSelectorParameters)
            {
                // Outputs that are null, or that have no selection list, are skipped.
                if (osp != null && osp.SelectedInputParameters != null)
                {
                    foreach (InputSelectorParameter isp in osp.SelectedInputParameters)
                    {
                        if (isp != null)
                        {
                            // A connection still gives a valid result, but the user is told the
                            // function is for commissioning only. Example: Output1 has no
                            // selection and Output2 holds null followed by one input. The null is
                            // passed over, the note is added once for the input, and the result
                            // stays true.
                            this.AddInformation(string.Format(SR.FunctionWarning_CommissioningPurposesOnly, this.Name));
                            foundOutputConnection = true;
                            break;
                        }
                    }

                    // Leaves the outer loop as soon as the inner loop has found a connection.
                    if (foundOutputConnection)
                    {
                        break;
                    }
                }
            }

            // Reached with false when all four outputs are null, have no selection, or hold only
            // null entries. A warning naming the function is added and validation fails.
            if (!foundOutputConnection)
            {
                this.AddWarning(string.Format(SR.ValidateMustHaveOneOrMoreConnections, this.Name));
                isValid = false;
            }

            return isValid;
        }

        #endregion

        #region Helpers and Properties

        /// <inheritdoc />
        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                // Only the activate parameter is in the activation group.
                return new ISafetyParameter[]
                    {
                        this.ActivateParameter,
                    };
            }
        }
        
        /// <inheritdoc />
        protected override ISafetyParameter[] ActivateParametersInstanceCodes
        {
            get
            {
                // No instance-code parameters are declared for activation, so this is null.
                return null;
            }
        }
        
        /// <inheritdoc />
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                // The four constants are the function's attribute settings, in index order.
                return new ISafetyParameter[]
                    {
                        this.Constant1Parameter,
                        this.Constant2Parameter,
                        this.Constant3Parameter,
                        this.Constant4Parameter,
                    };
            }
        }

        /// <inheritdoc />
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                return new ISafetyParameter[]
                    {
                        this.ReadyParameter,
                    };
            }
        }

        /// <inheritdoc />
        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                // The function takes no inputs, so this is null rather than an empty array.
                return null;
            }
        }

        /// <inheritdoc />
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                // The four outputs, in index order.
                return new[]
                    {
                        this.Output1Parameter,
                        this.Output2Parameter,
                        this.Output3Parameter,
                        this.Output4Parameter,
                    };
            }
        }

        /// <inheritdoc/>
        protected override OutputSelectorParameter[] OutputSelectorParametersOnlyForCommissioning
        {
            get
            {
                // The same four outputs again. Every output of this function counts as
                // commissioning-only, which matches the note added in AttributeValidation.
                return new[]
                    {
                        this.Output1Parameter,
                        this.Output2Parameter,
                        this.Output3Parameter,
                        this.Output4Parameter,
                    };
            }
        }
        
        /// <inheritdoc/>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get
            {
                // No output is listed as requiring validation.
                return null;
            }
        }

        /// <inheritdoc/>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // The four outputs and their constants are listed for diagnostics; the ready and
                // activate parameters are left out.
                return new ISafetyParameter[]
                    {
                        this.Output1Parameter,
                        this.Output2Parameter,
                        this.Output3Parameter,
                        this.Output4Parameter,
                        this.Constant1Parameter,
                        this.Constant2Parameter,
                        this.Constant3Parameter,
                        this.Constant4Parameter,
                    };
            }
        }
        
        #endregion
    }
}
