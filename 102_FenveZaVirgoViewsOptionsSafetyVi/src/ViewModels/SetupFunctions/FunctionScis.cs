/*
 * Describes a safety function that drives up to four outputs, each with its own constant value,
 * and has no input selectors. Initialise asks the main view model's parameter factory for four
 * output selectors and four constants, naming them with NameBuilder and indices 1 to 4. It then
 * creates the activate and ready parameters and activates the function if it is enabled.
 * AttributeValidation accepts the function only when at least one output has a connected input
 * selector, and records an information message when it does. The group overrides list all four
 * outputs as commissioning-only, with none needing validation.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Virgo.Views.Options.OptionViewCommon.Events;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    ///——————————————————————————————————————————————————————————————————————————
    /// 
    /// <summary>
    ///     Services a Scis Safety Function.
    /// </summary>
    /// 
    ///——————————————————————————————————————————————————————————————————————————
    public class FunctionScis : FunctionBase
    {
        /// <summary>
        ///     Safety Function Param Constants
        /// </summary>
        private const string Scis = "Scis";
        /// <summary>
        /// Together with Scis these are the pieces given to NameBuilder. Output n and constant n
        /// share index n.
        /// </summary>
        private const string SConstant = "outConst";
        private const string SOutput = "val";
        private const string SActivate = "Activate";
        private const string SReady = "ReadyOut";

        /// <summary>
        /// Defines the LogManager.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #region properties

        #region safety paramters

        // Functionality
        public ISafetyParameter ActivateParameter { get; private set; }

        // Outputs
        public OutputSelectorParameter Output1Parameter { get; private set; }
        /// <summary>
        /// The four outputs and the four constants below are paired by number.
        /// </summary>
        public OutputSelectorParameter Output2Parameter { get; private set; }
        public OutputSelectorParameter Output3Parameter { get; private set; }
        public OutputSelectorParameter Output4Parameter { get; private set; }

        // Attribute
        public ISafetyParameter Constant1Parameter { get; private set; }
        /// <summary>
        /// Constants are created after the outputs but appear first in no group.
        /// </summary>
        public ISafetyParameter Constant2Parameter { get; private set; }
        public ISafetyParameter Constant3Parameter { get; private set; }
        public ISafetyParameter Constant4Parameter { get; private set; }

        // Miscellaneous
        public ISafetyParameter ReadyParameter { get; private set; }

        #endregion safety paramters

        #endregion properties

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="functionTemplate"></param>
        /// <param name="functionNumber"></param>
        public FunctionScis(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
            
        }

        /// <summary>
        /// Initialises the Safety Function creating the parameters used.
        /// </summary>
        /// <param name="mainViewModel"></param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // The base initialisation must run before the factory calls below use the main view
            // model.
            base.Initialise(mainViewModel);

            // Output
            Output1Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Scis, 1, SOutput), this, isCached: true);
            // Only the index changes between these four calls, so outputs 1 to 4 get distinct
            // names from the same two name parts.
            Output2Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Scis, 2, SOutput), this, isCached: true);
            Output3Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Scis, 3, SOutput), this, isCached: true);
            Output4Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Scis, 4, SOutput), this, isCached: true);

            // Attribute
            Constant1Parameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Scis, 1, SConstant), this, isCached: true);
            // Constant n is created with index n and SConstant, matching output n above.
            Constant2Parameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Scis, 2, SConstant), this, isCached: true);
            Constant3Parameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Scis, 3, SConstant), this, isCached: true);
            Constant4Parameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(Scis, 4, SConstant), this, isCached: true);

            // Functionality
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("ScisActivate", this, isCached: true);

            // Miscellaneous
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("ScisReadyOut", this, isCached: true);

            // Activation waits until all ten parameters exist, so an enabled function is never
            // activated with missing parameters.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        #region validation

        /// <summary>
        ///  Validation
        /// </summary>
        /// <returns></returns>
        protected override bool AttributeValidation()
        {
            // A function with no connection fails this check. A function with at least one
            // connection passes it.
            var valid = true;

            // Set by the inner loop and used both to leave the outer loop early and to decide on
            // the warning.
            var connectionMade = false;
            // Goes through the four outputs in order 1 to 4; nulls from an uninitialised function
            // are skipped by the check below.
            foreach (var outputSelectorParameter in OutputSelectorParameters)
            {
                // An output with no selection list is treated the same as one with no connection.
                if (outputSelectorParameter != null && outputSelectorParameter.SelectedInputParameters != null)
                {
                    // Null entries in the selection list do not count as connections.
                    foreach (var inputSelectorParameter in outputSelectorParameter.SelectedInputParameters)
                    {
                        if (inputSelectorParameter != null)
                        {
                            // Added only once per validation, however many outputs or inputs are
                            // connected, because both loops stop at the first connection found.
                            AddInformation(string.Format(SR.FunctionWarning_CommissioningPurposesOnly, Name));
                            connectionMade = true;
                            break;
                        }
                    }
                    // Example: output 1 has no selections, and output 2's list holds a null and
                    // then an input. The null is skipped, the input adds the information message,
                    // and the walk stops without looking at outputs 3 and 4.
                    if (connectionMade)
                    {
                        break;
                    }
                }
            }

            // Reached with false only when all four outputs lack a non-null selected input,
            // including when every output parameter is null.
            if (connectionMade == false)
            {
                AddWarning(string.Format(SR.ValidateMustHaveOneOrMoreConnections, Name));
                valid = false;
            }

            // The information message alone never makes the result false; only the
            // missing-connection warning does.
            return valid;
        }

        /// <summary>
        ///     Safety Parameters for Active Checking.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters
        {
            // Each getter here builds a new array on every read.
            get { return new[] { ActivateParameter }; }
        }

        /// <summary>
        ///     Safety Parameters for Active Checking referencing the Instance Codes.
        ///     Used by diagnostics.
        /// </summary>
        protected override ISafetyParameter[] ActivateParametersInstanceCodes
        {
            // No instance-code activate parameters are given; readers get null, not an empty
            // array.
            get { return null; }
        }

        /// <summary>
        ///     Safety Parameters that are classified as attribute parameters.
        /// </summary>
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                // The four constants are this function's attribute parameters.
                return new[] { Constant1Parameter, Constant2Parameter, Constant3Parameter, Constant4Parameter };
            }
        }

        /// <summary>
        ///     Non-Safety Parameters that are classified as miscellaneous parameters.
        /// </summary>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            // Ready is the only miscellaneous parameter; activate has its own group.
            get { return new[] { ReadyParameter }; }
        }

        /// <summary>
        ///     The input parameters for this function.
        /// </summary>
        public override InputSelectorParameter[] InputSelectorParameters
        {
            // The function has no inputs, and this is reported as null.
            get { return null; }
        }

        /// <summary>
        ///     The output parameters for this function.
        /// </summary>
        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            // The same four outputs are walked by AttributeValidation.
            get { return new[] { Output1Parameter, Output2Parameter, Output3Parameter, Output4Parameter }; }
        }

        /// <summary>
        ///     The Output Selector Parameters that don't require validation.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersOnlyForCommissioning
        {
            // Every output is listed as commissioning-only.
            get { return new[] { Output1Parameter, Output2Parameter, Output3Parameter, Output4Parameter, }; }
        }

        /// <summary>
        ///     The Output Selector Parameters that require validation.
        /// </summary>
        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            // No output needs validation, so readers of this group get null.
            get { return null; }
        }

        /// <summary>
        /// Safety Parameters that are diagnostic parameters.
        /// </summary>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            // The four outputs and their constants go into the diagnostic report; activate and
            // ready are left out.
            get { return new ISafetyParameter[] { Output1Parameter, Output2Parameter, Output3Parameter, Output4Parameter, Constant1Parameter, Constant2Parameter, Constant3Parameter, Constant4Parameter }; }
        }

        #endregion validation
    }
}
