/*
 * Describes the SSI binary mode entry of the position interface as a standard parameter pair. It
 * hands the base class a literal name, a localized caption, a two-entry encoder list and the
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
    internal class SsiBinaryModeParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Forwards both arguments to the base constructor.
        /// </summary>
        public SsiBinaryModeParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface ) : base(viewData, positionInterface)
        { }



        protected override string BaseParameterName
        {
            get { return "SsiBinaryMode"; }
        }




        protected override string InterfaceCaption
        {
            get { return Strings.SSIBinaryModeCaption; }
        }




        protected override EncoderType[] EncoderTypes
        {
            // Only Ssi and Scssi are listed, and a new array is built on every read.
            get { return new EncoderType[] { EncoderType.Ssi, EncoderType.Scssi }; }
        }




        internal override ICachedToolParameter CreateParameter()
        {
            // Simple factory, as used by every definition in the Standard folder.
            return CreateSimpleFeedbackParameter();
        }
    }
}
