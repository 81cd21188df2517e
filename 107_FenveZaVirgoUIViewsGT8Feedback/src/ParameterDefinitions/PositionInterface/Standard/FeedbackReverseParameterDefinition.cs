/*
 * Describes the feedback reverse entry of the position interface as a standard parameter pair. Its
 * literal name, localized caption and simple factory choice go to the base class.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;




namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Standard
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.Feedback.Strings.SR;
    internal class FeedbackReverseParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Both arguments go unchanged to the base constructor.
        /// </summary>
        public FeedbackReverseParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface ) : base(viewData, positionInterface)
        { }



        protected override string BaseParameterName
        {
            get { return "FeedbackReverse"; }
        }




        protected override string InterfaceCaption
        {
            get { return Strings.FeedbackReverseCaption; }
        }




        protected override EncoderType[] EncoderTypes
        {
            // Null, not an array; the inherited pair definition determines how a missing encoder
            // list is treated.
            get { return null; }
        }




        internal override ICachedToolParameter CreateParameter()
        {
            // Uses the simple factory, as the Standard definitions do.
            return CreateSimpleFeedbackParameter();
        }
    }
}
