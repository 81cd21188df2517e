/*
 * Describes the additional configuration entry of the position interface as a standard parameter
 * pair. It supplies the base class with a literal name, a localized caption and an encoder list,
 * and builds its parameter through the simple factory.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;




namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Standard
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.Feedback.Strings.SR;
    internal class AdditionalConfigurationParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        public AdditionalConfigurationParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface ) : base(viewData, positionInterface)
        { }



        protected override string BaseParameterName
        {
            get { return "AdditionalConfiguration"; }
        }




        protected override string InterfaceCaption
        {
            get { return Strings.AdditionalConfigurationCaption; }
        }




        protected override EncoderType[] EncoderTypes
        {
            // Only BiSs and ScBiSs are listed, and a new array is allocated on every read.
            get { return new EncoderType[] { EncoderType.BiSs, EncoderType.ScBiSs }; }
        }




        internal override ICachedToolParameter CreateParameter()
        {
            // Uses the simple factory, as every definition in the Standard folder does.
            return CreateSimpleFeedbackParameter();
        }
    }
}
