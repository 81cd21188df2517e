/*
 * Defines the SS0Ext safety function, which has a single activation parameter, StoActivate,
 * created by Initialise through the factory, and returns null for its input, output, attribute,
 * miscellaneous, diagnostic and instance-code parameter groups. Its AttributeValidation adds the
 * same warning and returns false on every call.
 */
using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup.Contracts;
using NLog;
using FenveZa.Virgo.Views.Options.SafetyViews.Strings;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.SetupFunctions
{
    /// <summary>
    /// External safe stop (SS0Ext)
    /// </summary>
    public class FunctionSs0Ext : FunctionBase
    {
        #region Local constants

        private const string StoActivate = "StoActivate";

        #endregion Local constants

        #region Properties & Fields

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Gets the safety option express bits STO activate parameter.
        /// </summary>
        private ISafetyParameter StoActivateParameter { get; set; }

        #endregion Properties & Fields

        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="FunctionSs0Ext" /> class.
        /// </summary>
        /// <param name="functionTemplate">The function template.</param>
        /// <param name="functionNumber">The function number.</param>
        public FunctionSs0Ext(FunctionTemplate functionTemplate, int functionNumber) : base(functionTemplate, functionNumber)
        {
        }

        #endregion Constructors

        #region Methods

        internal override void Initialise(SetupMainViewModel mainViewModel)
        {
            base.Initialise(mainViewModel);
            // The name is the fixed StoActivate constant with no function Number, unlike the
            // numbered SEQV parameter names.
            StoActivateParameter = mainViewModel.ParameterFactory.GenerateSafetyParameter(StoActivate, this, true);

            // Activate is not overridden in this class, so this goes straight to
            // FunctionBase.Activate once the parameter exists.
            if (IsEnabled)
            {
                Activate(mainViewModel);
            }
        }

        protected override ISafetyParameter[] ActivateParameters => new[] { StoActivateParameter };

        /// <summary>
        /// Every group other than ActivateParameters returns null rather than an empty array.
        /// </summary>
        protected override ISafetyParameter[] ActivateParametersInstanceCodes => null;

        protected override ISafetyParameter[] AttributeParameters => null;

        protected override ISafetyParameter[] MiscellaneousParameters => null;

        public override InputSelectorParameter[] InputSelectorParameters => null;

        public override OutputSelectorParameter[] OutputSelectorParameters => null;

        protected override ISafetyParameter[] DiagnosticsParameters => null;

        #endregion Methods

        #region Validation

        protected override bool AttributeValidation()
        {
            // Unconditional: no parameter value is consulted, so this warning is added and false
            // is returned on every call.
            this.AddWarning(string.Format(SR.WarningMessage_NoInternalSTO));
            return false;
        }

        #endregion
    }
}
