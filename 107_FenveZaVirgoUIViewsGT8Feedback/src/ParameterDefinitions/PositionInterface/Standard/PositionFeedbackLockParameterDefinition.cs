/*
 * Describes the position feedback lock entry of the position interface as a standard parameter
 * pair. Its literal name, a caption from the feedback lock resource and the simple factory choice
 * go to the base class.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;




namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Standard
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.Feedback.Strings.SR;
    internal class PositionFeedbackLockParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Both arguments pass unchanged to the base constructor.
        /// </summary>
        public PositionFeedbackLockParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface ) : base(viewData, positionInterface)
        { }



        protected override string BaseParameterName
        {
            get { return "PositionFeedbackLock"; }
        }




        protected override string InterfaceCaption
        {
            get { return Strings.FeedbackLockCaption; }
        }




        protected override EncoderType[] EncoderTypes
        {
            // Null instead of an encoder list; PositionInterfaceParameterPairDefinition decides
            // how that is treated.
            get { return null; }
        }




        internal override ICachedToolParameter CreateParameter()
        {
            // Uses the simple factory, as the other Standard definitions do.
            return CreateSimpleFeedbackParameter();
        }
    }
}
