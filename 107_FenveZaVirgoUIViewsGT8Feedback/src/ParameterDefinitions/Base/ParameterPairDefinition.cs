namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base
{
    using FenveZa.Parameters;

    /// <summary>
    /// A type of parameter definition where the parameter name has an additional interface number placed after the P.
    /// For example, P1AbsPosTurns and P2AbsPosTurns.
    /// </summary>
    internal abstract class ParameterPairDefinition : ParameterDefinition
    {
        /// <summary>
        /// Name without the interface prefix; derived classes build the full name by placing a
        /// number or other marker in front of it.
        /// </summary>
        protected abstract string BaseParameterName { get; }

        protected ParameterPairDefinition(IParameters viewData)
            : base(viewData)
        {
        }
    }
}
