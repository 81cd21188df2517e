/*
 * Describes the additional power-up delay entry of the position interface as a standard parameter
 * pair. Its name, caption and simple factory choice are passed to the base class.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;




namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Standard
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.Feedback.Strings.SR;
    internal class AdditionalPowerUpDelayParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Forwards both arguments to the base constructor without keeping them.
        /// </summary>
        public AdditionalPowerUpDelayParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface ) : base(viewData, positionInterface)
        { }



        protected override string BaseParameterName
        {
            get { return "AdditionalPowerUpDelay"; }
        }




        protected override string InterfaceCaption
        {
            get { return Strings.AdditionalPowerupDelayCaption; }
        }




        protected override EncoderType[] EncoderTypes
        {
            // Returns null rather than a list of encoder types; how null is handled is decided by
            // PositionInterfaceParameterPairDefinition.
            get { return null; }
        }




        internal override ICachedToolParameter CreateParameter()
        {
            return CreateSimpleFeedbackParameter();
        }
    }
}
