using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;

namespace FenveZa.Virgo.Views.Options.SafetyViews.BoundaryInputs
{
    /// <summary>
    /// Setup Input BoundaryInput Class
    /// </summary>
    public class SetupInput : BoundaryInput
    {
        /// <summary>
        /// Setup Input Constructor
        /// </summary>
        /// <param name="outputSelector">BI input selector</param>
        /// <param name="activate">BI activate parameter</param>
        /// <param name="ready">BI ready parameter</param>
        public SetupInput(OutputSelectorParameter outputSelector, ISafetyParameter activate, ISafetyParameter ready)
            : base(outputSelector, activate, null, ready)
        {
        }

        /// <summary>
        /// Gets the Setup Input type.
        /// </summary>
        public override string Type
        {
            // No reset selector is passed to the base, so this input never has a reset parameter.
            get { return "BIS"; }
        }

        /// <summary>
        /// Gets the Setup Input parameters.
        /// </summary>
        /// <value>
        /// The Setup Input parameters.
        /// </value>
        public override System.Collections.Generic.IEnumerable<ISafetyParameter> Parameters
        {
            get
            {
                // Only the output selector is exposed as this input's parameter.
                return new ISafetyParameter[] { OutputParameter };
            }
        }
    }
}
