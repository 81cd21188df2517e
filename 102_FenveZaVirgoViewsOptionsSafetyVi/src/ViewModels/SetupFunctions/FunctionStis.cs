/*
 * Defines a setup function with ten output selectors plus an activate and a ready parameter,
 * created through the factory at fixed indices 0 to 9 rather than this function's Number. The
 * array properties expose the same ten outputs as ordinary, commissioning-only and diagnostic
 * parameters, with no inputs or attributes. Validation requires at least one non-null selected
 * input on some output. It adds the commissioning note the first time it meets a connected input
 * whose context name does not start with SNOS, and it stops scanning at that point.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    using System;
    using FenveZa.Virgo.Views.Options.OptionViewCommon;
    using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
    using NLog;
    using Strings;
    using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

    public class FunctionStis : FunctionBase
    {
        #region Variables

        /// <summary>
        /// Prefix passed to NameBuilder for the ten output names.
        /// </summary>
        private const string Stis = "Stis";

        /// <summary>
        /// Suffix for the output names, combined with the Stis prefix and an index from 0 to 9.
        /// </summary>
        private const string SOutput = "val";

        private const string SActivate = "Activate";

        private const string SReady = "ReadyOut";

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Properties

        public ISafetyParameter ActivateParameter { get; private set; }

        public OutputSelectorParameter Output1Parameter { get; private set; }

        public OutputSelectorParameter Output2Parameter { get; private set; }

        public OutputSelectorParameter Output3Parameter { get; private set; }

        public OutputSelectorParameter Output4Parameter { get; private set; }

        public OutputSelectorParameter Output5Parameter { get; private set; }

        public OutputSelectorParameter Output6Parameter { get; private set; }

        public OutputSelectorParameter Output7Parameter { get; private set; }

        public OutputSelectorParameter Output8Parameter { get; private set; }

        public OutputSelectorParameter Output9Parameter { get; private set; }

        public OutputSelectorParameter Output10Parameter { get; private set; }

        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion

        /// <summary>
        /// Constructor for FunctionStis.
        /// </summary>
        /// <param name="functionTemplate"></param>
        /// <param name="functionNumber"></param>
        public FunctionStis(Setup.FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        { }

        /// <summary>
        /// Initialise this function.
        /// </summary>
        /// <param name="mainViewModel"></param>
        internal override void Initialise(Setup.SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);

            // Indices are fixed, so Output1Parameter comes from (Stis, 0, val) and
            // Output10Parameter from (Stis, 9, val), whatever Number is.
            Output1Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Stis, 0, SOutput), this, true);
            Output2Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Stis, 1, SOutput), this, true);
            Output3Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Stis, 2, SOutput), this, true);
            Output4Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Stis, 3, SOutput), this, true);
            Output5Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Stis, 4, SOutput), this, true);
            Output6Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Stis, 5, SOutput), this, true);
            Output7Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Stis, 6, SOutput), this, true);
            Output8Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Stis, 7, SOutput), this, true);
            Output9Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Stis, 8, SOutput), this, true);
            Output10Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Stis, 9, SOutput), this, true);

            // The activate and ready names are fixed literals that do not depend on Number.
            this.ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("StisActivate", this, true);

            this.ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("StisReadyOut", this, true);

            // Activate is called only after every parameter has been assigned, and only for an
            // enabled function.
            if (IsEnabled)
            {
                this.Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Function-specific validation.
        /// </summary>
        /// <returns></returns>
        protected override bool AttributeValidation()
        {
            // The result depends only on whether a connection exists; the SNOS test decides only
            // whether the note is added. If every connected input's context name starts with SNOS,
            // the scan runs to the end, no note is added, and the result is true.
            var result = true;
            var hasConnection = false;
            var isSnosInstance = false;
            const string SNOS = "SNOS";

            // A fresh ten-element array on each read; null outputs are skipped.
            foreach (var outputSelectorParameter in this.OutputSelectorParameters)
            {
                if (outputSelectorParameter != null)
                {
                    if (outputSelectorParameter.SelectedInputParameters != null)
                    {
                        foreach (var inputSelectorParameter in outputSelectorParameter.SelectedInputParameters)
                        {
                            if (inputSelectorParameter != null)
                            {
                                // Set before the prefix test, so connections to inputs with the
                                // SNOS prefix still count toward passing.
                                hasConnection = true;

                                // ContextName is expected to be non-null on every connected input,
                                // because StartsWith is called on it directly.
                                if (!inputSelectorParameter.ContextName.StartsWith(SNOS))
                                {
                                    AddInformation(String.Format(SR.FunctionWarning_CommissioningPurposesOnly, Name));

                                    // isSnosInstance becomes true on a connected input without the
                                    // SNOS prefix; the flag ends the outer loop below, so the note
                                    // is added at most once.
                                    isSnosInstance = true;
                                    break;
                                }
                            }
                        }

                        if (isSnosInstance)
                        {
                            break;
                        }
                    }
                }
            }

            // Reached when every output is null, has a null selection list, or lists only null
            // inputs.
            if (!hasConnection)
            {
                AddWarning(String.Format(SR.ValidateMustHaveOneOrMoreConnections, Name));

                result = false;
            }

            return result;
        }

        #region Base Function Queued Parameters

        /// <summary>
        /// Lazy load paramters.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                // Single-element array holding ActivateParameter, which is null before Initialise.
                return new[]
                {
                    ActivateParameter
                };
            }
        }

        protected override ISafetyParameter[] ActivateParametersInstanceCodes
        {
            get
            {
                // No instance-code parameters; null is returned rather than an empty array.
                return null;
            }
        }

        /// <summary>
        /// Lazy load paramters.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                // This function has no attribute parameters.
                return null;
            }
        }

        /// <summary>
        /// Lazy load paramters.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                // Only the ready parameter is miscellaneous.
                return new[]
                {
                    ReadyParameter
                };
            }
        }

        #endregion

        #region InputSelectorParameters - BaseFunction SetParameters Override

        /// <summary>
        /// Lazy load paramters.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                // No input selectors: this function only has outputs.
                return null;
            }
        }

        #endregion

        #region OutputSelectorParameters - BaseFunction SetParameters Override

        /// <summary>
        /// Lazy load paramters.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                // A fresh array on each read, so changing its entries does not change the stored
                // properties.
                return new[] 
                { 
                    Output1Parameter,
                    Output2Parameter,
                    Output3Parameter,
                    Output4Parameter,
                    Output5Parameter,
                    Output6Parameter,
                    Output7Parameter,
                    Output8Parameter,
                    Output9Parameter,
                    Output10Parameter
                };
            }
        }

        /// <summary>
        /// Lazy load paramters.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get
            {
                // No output is listed as requiring validation.
                return null;
            }
        }

        protected override OutputSelectorParameter[] OutputSelectorParametersOnlyForCommissioning
        {
            get
            {
                // All ten outputs are marked as commissioning-only, which matches the note that
                // AttributeValidation adds.
                return new[]
                {
                    Output1Parameter,
                    Output2Parameter,
                    Output3Parameter,
                    Output4Parameter,
                    Output5Parameter,
                    Output6Parameter,
                    Output7Parameter,
                    Output8Parameter,
                    Output9Parameter,
                    Output10Parameter
                };
            }
        }

        /// <summary>
        /// Lazy load paramters.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // Diagnostics cover the ten outputs only; the activate and ready parameters are
                // left out.
                return new ISafetyParameter[]
                {
                    Output1Parameter,
                    Output2Parameter,
                    Output3Parameter,
                    Output4Parameter,
                    Output5Parameter,
                    Output6Parameter,
                    Output7Parameter,
                    Output8Parameter,
                    Output9Parameter,
                    Output10Parameter
                };
            }
        }


        #endregion
    }
}
