using System.Collections.Generic;
using NLog;
using System.Linq;

using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /* <LogicBox>
            <Nor Number="1" Enabled="1">
            <InaInSource>{170Y}</InaInSource>
            <InbInSource>{170Y+1}</InbInSource>
            <Out>{O589}</Out>
            <Activate>0</Activate>
            </Nor>
        </LogicBox> */

    /// <summary>
    /// Model to support the NOR function.
    /// </summary>
    public class FunctionNor : FunctionBase
    {
        // ReSharper disable InconsistentNaming
        private const string SNor = "Snor";
        /// <summary>
        /// Each of these names matches an element of the LogicBox NOR block shown above.
        /// NameBuilder combines the element name with the "Snor" prefix and the function number, so
        /// renaming one breaks the link to its stored parameter.
        /// </summary>
        private const string SInputA = "InaInSource";
        private const string SInputB = "InbInSource";
        private const string SOutput = "Out";
        private const string SActivate = "Activate";
        private const string SReady = "ReadyOut";
        // ReSharper restore InconsistentNaming

        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Gets or sets the Activate parameter.
        /// </summary>
        /// <value>The activate parameter.</value>
        public ISafetyParameter ActivateParameter { get; private set; }

        /// <summary>
        /// Gets or sets the input selector a parameter.
        /// </summary>
        /// <value>The input selector a parameter.</value>
        public InputSelectorParameter InputSelectorAParameter { get; private set; }
        
        /// <summary>
        /// Gets or sets the input selector b parameter.
        /// </summary>
        /// <value>The input selector b parameter.</value>
        public InputSelectorParameter InputSelectorBParameter { get; private set; }

        /// <summary>
        /// Gets or sets the output parameter.
        /// </summary>
        /// <value>The output parameter.</value>
        public OutputSelectorParameter OutputParameter { get; private set; }

        /// <summary>
        /// Gets or sets the ready parameter.
        /// </summary>
        /// <value>The ready parameter.</value>
        public ISafetyParameter ReadyParameter { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionNor"/> class.
        /// </summary>
        /// <param name="functionTemplate">The function template.</param>
        /// <param name="functionNumber">The function number.</param>
        public FunctionNor(FunctionTemplate functionTemplate, int functionNumber)
            : base(functionTemplate, functionNumber)
        {
        }

        /// <summary>
        /// Initializes the specified main view model.
        /// </summary>
        /// <param name="mainViewModel">The main view model.</param>
        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            // The base must be initialised first. The parameter factory and IsEnabled used below
            // are only read after this call.
            base.Initialise(mainViewModel);

            // All five parameters are created before Activate runs, because the grouping
            // properties below return them and would otherwise hold nulls. The final argument is
            // passed as true for every parameter of this function.
            this.ActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(FunctionNor.SNor, this.Number, FunctionNor.SActivate), this, true);
            this.OutputParameter = mainViewModel.ParameterFactory.GenerateOutputSelectorParameter(NameBuilder(FunctionNor.SNor, this.Number, FunctionNor.SOutput), this, true);
            this.InputSelectorAParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(FunctionNor.SNor, this.Number, FunctionNor.SInputA), this, true);
            this.InputSelectorBParameter = mainViewModel.ParameterFactory.GenerateInputSelectorParameter(NameBuilder(FunctionNor.SNor, this.Number, FunctionNor.SInputB), this, true);
            this.ReadyParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(NameBuilder(FunctionNor.SNor, this.Number, FunctionNor.SReady), this, true);

            // A disabled function still gets its parameters built, so they can be listed and
            // loaded. It is only activated when it is enabled.
            if (IsEnabled)
            {
                this.Activate(mainViewModel);
            }
        }

        /// <summary>
        /// NOR has no extra activation work of its own. This override exists so the class keeps the
        /// same Activate shape as the functions that do.
        /// </summary>
        internal override void Activate(SetupMainViewModel mainViewModel)
        {
            base.Activate(mainViewModel);
        }

        #region Abstract Class Members

        /// <summary>
        /// Gets the activate parameters.
        /// </summary>
        /// <value>The activate parameters.</value>
        protected override ISafetyParameter[] ActivateParameters
        {
            get
            {
                // The single Activate parameter forms the activation group for this function.
                return new[]
                    {
                        this.ActivateParameter,
                    };
            }
        }

        /// <summary>
        /// Gets the attribute parameters.
        /// </summary>
        /// <value>The attribute parameters.</value>
        protected override ISafetyParameter[] AttributeParameters
        {
            get
            {
                // NOR has no attribute group. Callers of this property must accept null rather
                // than an empty array.
                return null;
            }
        }

        /// <summary>
        /// Gets the miscellaneous parameters.
        /// </summary>
        /// <value>The miscellaneous parameters.</value>
        protected override ISafetyParameter[] MiscellaneousParameters
        {
            get
            {
                // ReadyOut has no element in the LogicBox layout above. It is grouped here with
                // the miscellaneous items, apart from the inputs and outputs.
                return new[]
                    {
                        this.ReadyParameter
                    };
            }
        }

        public override InputSelectorParameter[] InputSelectorParameters
        {
            get
            {
                // Order is A then B, matching InaInSource and InbInSource. Consumers that index
                // this array depend on that order.
                return new[]
                    {
                        InputSelectorAParameter,
                        InputSelectorBParameter
                    };
            }
        }

        public override OutputSelectorParameter[] OutputSelectorParameters
        {
            get
            {
                // NOR drives a single output, Out.
                return new[]
                    {
                        OutputParameter
                    };
            }
        }

        /// <summary>
        /// Gets the diagnostics parameters.
        /// </summary>
        /// <value>The diagnostics parameters.</value>
        protected override ISafetyParameter[] DiagnosticsParameters
        {
            get
            {
                // Diagnostics list the inputs first and the output last. Activate and Ready are
                // left out, so they do not appear in diagnostics.
                List<ISafetyParameter> diagnosticItems = new List<ISafetyParameter>();
                diagnosticItems.Add(InputSelectorAParameter);
                diagnosticItems.Add(InputSelectorBParameter);
                diagnosticItems.Add(OutputParameter);
                return diagnosticItems.ToArray();
            }
        }
        #endregion
    }
}
