/*
 * Defines a setup function that exposes ten output selectors plus an activate and a ready
 * parameter, and fails validation unless at least one output has a connection. Initialise runs the
 * base setup first, then asks the main view model's parameter factory for every parameter, and
 * calls Activate only when the function is enabled. The category getters rebuild their arrays from
 * the properties on each call, so AttributeValidation, which walks OutputSelectorParameters,
 * always sees the current property values.
 */
using FenveZa.Virgo.Utilities;
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    public class FunctionSfis : FunctionBase
    {
        private const string Sfis = "Sfis";
        private const string SOutput = "val";
        private const string SActivate = "Activate";
        private const string SReady = "ReadyOut";
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public FunctionSfis(FunctionTemplate functionTemplate, int functionNumber) : base(functionTemplate, functionNumber)
        {
        }

        // Input Parameters
        public ISafetyParameter ActivateParameter { get; private set; }

        #region Public Output Selector Parameter

        /// <summary>
        /// Output1Parameter to Output10Parameter stay null until Initialise assigns them, which the
        /// null check in AttributeValidation allows for.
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
            // The ten output names come from fixed indices 0 to 9 with the "val" suffix, not from
            // the function number, so they do not vary between instances; Output1 maps to index 0
            // and Output10 to index 9.
            Output1Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sfis, 0, SOutput), this, true);
            Output2Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sfis, 1, SOutput), this, true);
            Output3Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sfis, 2, SOutput), this, true);
            Output4Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sfis, 3, SOutput), this, true);
            Output5Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sfis, 4, SOutput), this, true);
            Output6Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sfis, 5, SOutput), this, true);
            Output7Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sfis, 6, SOutput), this, true);
            Output8Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sfis, 7, SOutput), this, true);
            Output9Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sfis, 8, SOutput), this, true);
            Output10Parameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(Sfis, 9, SOutput), this, true);

            // Activate and ready use literal names rather than NameBuilder, so they also do not
            // change with the function number.
            ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("SfisActivate", this, true);
            ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter("SfisReadyOut", this, true);

            // Activation runs last so it finds every parameter already assigned; a disabled
            // function keeps its parameters but is not activated here.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        /// <summary>
        /// Succeeds when any output selector has at least one non-null selected input. On the first
        /// such selection it adds the commissioning-only information once and leaves both loops; if
        /// none is found it adds the connection warning and returns false. Example: outputs 1 and 2
        /// empty and output 3 holding one selection gives one information message and true.
        /// </summary>
        protected override bool AttributeValidation()
        {
            var success = true;

            var atLeastOneSelectionMade = false;

            foreach (var otp in OutputSelectorParameters)
            {
                // Selectors that are null, or whose selection list is null, are skipped and do not
                // count as connected.
                if (otp != null && otp.SelectedInputParameters != null)
                {
                    foreach (var selection in otp.SelectedInputParameters)
                    {
                        if (selection != null)
                        {
                            AddInformation(
                                string.Format(SR.FunctionWarning_CommissioningPurposesOnly,
                                Name));
                            atLeastOneSelectionMade = true;
                            break;
                        }
                    }

                    // The inner break only leaves the selection loop, so this second check is
                    // needed to stop scanning the remaining outputs and avoid adding the message
                    // again.
                    if (atLeastOneSelectionMade)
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

        /// <summary>
        /// Each category getter builds a new array on every call, so callers get a snapshot of the
        /// current property values.
        /// </summary>
        protected override ISafetyParameter[] ActivateParameters
        {
            get { return new ISafetyParameter[] { ActivateParameter }; }
        }

        protected override ISafetyParameter[] ActivateParametersInstanceCodes
        {
            // Returns null rather than an array, so no parameters are supplied for this category.
            get { return null; }
        }

        protected override ISafetyParameter[] AttributeParameters
        {
            get { return null; }
        }

        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get { return new ISafetyParameter[] { ReadyParameter}; }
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
                // The same ten outputs appear here, in
                // OutputSelectorParametersOnlyForCommissioning and in DiagnosticsParameters, in
                // the same order; adding or removing an output means editing all three lists and
                // Initialise.
                return new OutputSelectorParameter[] { Output1Parameter, Output2Parameter,Output3Parameter,Output4Parameter,Output5Parameter,
                                                       Output6Parameter, Output7Parameter,Output8Parameter,Output9Parameter,Output10Parameter};
            }
        }

        protected override OutputSelectorParameter[] OutputSelectorParametersOnlyForCommissioning
        {
            get
            {
                // Every output is listed as commissioning-only, matching the information message
                // AttributeValidation adds once any output is connected.
                return new OutputSelectorParameter[] { Output1Parameter, Output2Parameter, Output3Parameter, Output4Parameter, Output5Parameter,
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

        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // Diagnostics list only the ten outputs; the activate and ready parameters are
                // left out.
                return new ISafetyParameter[] { Output1Parameter, Output2Parameter,Output3Parameter,Output4Parameter,Output5Parameter,
                                                Output6Parameter, Output7Parameter,Output8Parameter,Output9Parameter,Output10Parameter};
            }
        }
    }
}
