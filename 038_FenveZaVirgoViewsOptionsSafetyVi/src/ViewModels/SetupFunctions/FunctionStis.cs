/*
 * Defines a setup function with ten output selectors plus activate and ready parameters.
 * Initialise runs the base setup, creates every parameter through the main view model's factory
 * and activates only if the function is enabled. AttributeValidation fails when no output has any
 * selection, and adds the commissioning-only information only when it meets a selection whose
 * ContextName does not start with "SNOS".
 */
using System;
using FenveZa.Virgo.Utilities;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    public class FunctionStis : FunctionBase
    {
        private const string Stis = "Stis";
        private const string SOutput = "val";
        private const string SActivate = "Activate";
        private const string SReady = "ReadyOut";
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public FunctionStis(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        // Input Parameters
        public ISafetyParameter ActivateParameter { get; private set; }

        #region Public Output Selector Parameter

        /// <summary>
        /// Output1Parameter to Output10Parameter stay null until Initialise assigns them, which the
        /// null checks in AttributeValidation allow for.
        /// </summary>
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

        #endregion

        // Output Parameters
        public ISafetyParameter ReadyParameter { get; private set; }


        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);
            // Names come from fixed indices 0 to 9 and the "val" suffix, independent of the
            // function number; Output1 maps to index 0 and Output10 to index 9.
            Output1Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Stis, 0, SOutput), this, true);
            Output2Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Stis, 1, SOutput), this, true);
            Output3Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Stis, 2, SOutput), this, true);
            Output4Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Stis, 3, SOutput), this, true);
            Output5Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Stis, 4, SOutput), this, true);
            Output6Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Stis, 5, SOutput), this, true);
            Output7Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Stis, 6, SOutput), this, true);
            Output8Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Stis, 7, SOutput), this, true);
            Output9Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Stis, 8, SOutput), this, true);
            Output10Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Stis, 9, SOutput), this, true);

            // Activate and ready use fixed literal names, so they also do not change with the
            // function number.
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("StisActivate", this, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("StisReadyOut", this, true);

            // Activation comes after creation so it finds every parameter assigned.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Two flags are tracked: any non-null selection makes the result true, while only a
        /// selection whose ContextName does not start with "SNOS" adds the information message and
        /// ends the scan. Example: output 1 holds only an "SNOS"-prefixed selection and output 2
        /// holds another name; the first sets atLeastOneSelectionMade, the second adds one message
        /// and stops, returning true. If every selection is "SNOS"-prefixed, all outputs are
        /// scanned, no message is added and the result is still true.
        /// </summary>
        protected override bool AttributeValidation()
        {
            var success = true;

            var atLeastOneSelectionMade = false;

            var atLeastOneNosSelectionMade = false;

            foreach (var otp in OutputSelectorParameters)
            {
                // Null selectors or null selection lists are skipped and do not count as
                // connections.
                if (otp != null && otp.SelectedInputParameters != null)
                {
                    foreach (var selection in otp.SelectedInputParameters)
                    {
                        if (selection != null)
                        {
                            // Set before the prefix test, so "SNOS" selections still satisfy the
                            // connection requirement.
                            atLeastOneSelectionMade = true;

                            if (!selection.ContextName.StartsWith("SNOS"))
                            {
                                AddInformation(
                                    string.Format(SR.FunctionWarning_CommissioningPurposesOnly,
                                    Name));
                                atLeastOneNosSelectionMade = true;
                                break;
                            }
                        }
                    }

                    // The inner break only leaves the selection loop; this check stops the outer
                    // loop too, so the message is added at most once.
                    if (atLeastOneNosSelectionMade)
                    {
                        break;
                    }
                }
            }

            if (!atLeastOneSelectionMade)
            {
                AddWarning(string.Format(SR.ValidateMustHaveOneOrMoreConnections, Name));
                success = false;
            }

            return success;
        }

        protected override ISafetyParameter[] ActivateParameters
        {
            // Each category getter builds a new array from the current property values on every
            // call.
            get { return new ISafetyParameter[] { ActivateParameter }; }
        }

        protected override ISafetyParameter[] ActivateParametersInstanceCodes
        {
            get { return null; }
        }

        protected override ISafetyParameter[] AttributeParameters
        {
            get { return null; }
        }

        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get { return new ISafetyParameter[] { ReadyParameter }; }
        }

        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                return null;
            }
        }

        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                // The ten outputs are repeated here, in
                // OutputSelectorParametersOnlyForCommissioning and in DiagnosticsParameters, in
                // the same order; all three lists and Initialise must change together.
                return new OutputSelectorParameter[] { Output1Parameter, Output2Parameter,Output3Parameter,Output4Parameter,Output5Parameter,
                                                       Output6Parameter, Output7Parameter,Output8Parameter,Output9Parameter,Output10Parameter};
            }
        }

        protected override OutputSelectorParameter[] OutputSelectorParametersRequiringValidation
        {
            get
            {
                // Null, so no output of this function is placed in the requiring-validation group.
                return null;
            }
        }

        protected override OutputSelectorParameter[] OutputSelectorParametersOnlyForCommissioning
        {
            get
            {
                return new OutputSelectorParameter[] { Output1Parameter, Output2Parameter, Output3Parameter, Output4Parameter, Output5Parameter,
                                                       Output6Parameter, Output7Parameter,Output8Parameter,Output9Parameter,Output10Parameter};
            }
        }

        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // Diagnostics cover the ten outputs only; activate and ready are not included.
                return new ISafetyParameter[] { Output1Parameter, Output2Parameter,Output3Parameter,Output4Parameter,Output5Parameter,
                                                Output6Parameter, Output7Parameter,Output8Parameter,Output9Parameter,Output10Parameter};
            }
        }
    }
}
