/*
 * Describes the resolver excitation entry of the position interface as a standard parameter pair.
 * It supplies the base class with a literal name, a localized caption, a one-entry encoder list
 * and the simple factory choice.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;




namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Standard
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.Feedback.Strings.SR;
    internal class ResolverExcitationParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Forwards both arguments to the base constructor.
        /// </summary>
        public ResolverExcitationParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface ) : base(viewData, positionInterface)
        { }



        protected override string BaseParameterName
        {
            get { return "ResolverExcitation"; }
        }




        protected override string InterfaceCaption
        {
            get { return Strings.ResolverExcitationCaption; }
        }




        protected override EncoderType[] EncoderTypes
        {
            // Resolver is the only listed type, the same as in ResolverPolesParameterDefinition;
            // each read allocates a new array.
            get { return new EncoderType[] { EncoderType.Resolver }; }
        }




        internal override ICachedToolParameter CreateParameter()
        {
            // Simple factory, as in the other Standard definitions.
            return CreateSimpleFeedbackParameter();
        }
    }
}
