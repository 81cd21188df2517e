/*
 * Defines a setup function that owns ten output selector parameters plus an activate and a ready
 * parameter, all created through the main view model's parameter factory in Initialise. The
 * overridden array properties expose these parameters to the base class in groups: the same ten
 * outputs appear as ordinary outputs, commissioning-only outputs and diagnostics, and there are no
 * inputs or attributes. Validation passes only if at least one output has a non-null selected
 * input, and then adds one commissioning-purposes note. Until Initialise has run, every parameter
 * property is null, so the arrays hold only nulls.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    using System;
    using FenveZa.Virgo.Views.Options.OptionViewCommon;
    using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
    using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
    using NLog;
    using Strings;
    using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

    public class FunctionSfis : FunctionBase
    {
        #region Variables

        /// <summary>
        /// Prefix passed to NameBuilder for the ten output names; the activate and ready names
        /// below are written out as literals instead.
        /// </summary>
        private const string Sfis = "Sfis";

        /// <summary>
        /// Suffix for the output names, combined with the Sfis prefix and an index from 0 to 9.
        /// </summary>
        private const string SOutput = "val";

        private const string SActivate = "Activate";

        private const string SReady = "ReadyOut";

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Properties

        public ISafetyParameter ActivateParameter { get; private set; }

        #endregion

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

        /// <summary>
        /// Constructor for a Sfis Function
        /// </summary>
        /// <param name="functionTemplate"></param>
        /// <param name="functionNumber"></param>
        public FunctionSfis(Setup.FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        { }

        /// <summary>
        /// Initialise this Function
        /// </summary>
        /// <param name="mainViewModel"></param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);

            // Outputs use fixed indices 0 to 9 rather than this function's Number:
            // Output1Parameter is built from (Sfis, 0, val) and Output10Parameter from (Sfis, 9,
            // val), so every instance asks the factory for the same ten names.
            Output1Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Sfis, 0, SOutput), this, true);
            Output2Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Sfis, 1, SOutput), this, true);
            Output3Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Sfis, 2, SOutput), this, true);
            Output4Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Sfis, 3, SOutput), this, true);
            Output5Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Sfis, 4, SOutput), this, true);
            Output6Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Sfis, 5, SOutput), this, true);
            Output7Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Sfis, 6, SOutput), this, true);
            Output8Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Sfis, 7, SOutput), this, true);
            Output9Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Sfis, 8, SOutput), this, true);
            Output10Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(base.NameBuilder(Sfis, 9, SOutput), this, true);

            // The activate and ready names are fixed literals that also do not depend on Number.
            this.ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("SfisActivate", this, true);

            this.ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("SfisReadyOut", this, true);
            
            // Activation comes last, so every parameter that the array properties return has
            // already been assigned; a disabled function is initialised but not activated.
            if (IsEnabled)
            {
                this.Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Returns false with a warning unless some output has at least one non-null selected
        /// input. For example, if only Output3Parameter has a selection, outputs 1 and 2 are
        /// skipped, the note is added once, the loop stops and the result is true.
        /// </summary>
        protected override bool AttributeValidation()
        {
            var result = true;
            var hasConnection = false;

            // OutputSelectorParameters builds a new ten-element array on each read; any entry may
            // still be null, which the check below tolerates.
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
                                // The note is added on the first connection found, so at most one
                                // note per validation.
                                AddInformation(String.Format(SR.FunctionWarning_CommissioningPurposesOnly, Name));

                                hasConnection = true;
                                // Leaves the inner loop; the flag test below then leaves the outer
                                // loop, so no later output adds a second note.
                                break;
                            }
                        }

                        if (hasConnection)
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
        /// Lazy load paramters
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                 // Single-element array holding ActivateParameter, which is null before
                 // Initialise.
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
        /// Lazy load paramters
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
        /// Lazy load paramters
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

        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                // No input selectors: this function only has outputs.
                return null;
            }
        }

        #region Base Function Queued Parameters

        /// <summary>
        /// Lazy load paramters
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

        protected override OutputSelectorParameter[] OutputSelectorParametersOnlyForCommissioning
        {
            get
            {
                // The same ten outputs are all marked as commissioning-only, which matches the
                // note that AttributeValidation adds.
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

        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get
            {
                // No output is listed as requiring validation.
                return null;
            }
        }

        /// <summary>
        /// Lazy load paramters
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
