/*
 * Describes the resolver poles entry of the position interface as a standard parameter pair. It
 * gives the base class a literal name, a localized caption, a one-entry encoder list and the
 * simple factory choice.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;




namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Standard
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.Feedback.Strings.SR;
    internal class ResolverPolesParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Both arguments pass unchanged to the base constructor.
        /// </summary>
        public ResolverPolesParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface ) : base(viewData, positionInterface)
        { }



        protected override string BaseParameterName
        {
            get { return "ResolverPoles"; }
        }




        protected override string InterfaceCaption
        {
            get { return Strings.ResolverPolesCaption; }
        }




        protected override EncoderType[] EncoderTypes
        {
            // Lists only Resolver, matching ResolverExcitationParameterDefinition; a fresh array
            // is returned on each read.
            get { return new EncoderType[] { EncoderType.Resolver }; }
        }




        internal override ICachedToolParameter CreateParameter()
        {
            // Uses the simple factory, like the other Standard definitions.
            return CreateSimpleFeedbackParameter();
        }
    }
}
