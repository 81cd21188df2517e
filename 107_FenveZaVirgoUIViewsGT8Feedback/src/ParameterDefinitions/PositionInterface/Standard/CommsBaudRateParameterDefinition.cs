/*
 * Describes the comms baud rate entry of the position interface as a standard parameter pair. The
 * name, caption, encoder list and simple factory choice all go to the base class, and no state is
 * kept here.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;




namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Standard
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.Feedback.Strings.SR;
    internal class CommsBaudRateParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Forwards both arguments to the base constructor.
        /// </summary>
        public CommsBaudRateParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface ) : base(viewData, positionInterface)
        { }



        protected override string BaseParameterName
        {
            get { return "CommsBaudRate"; }
        }




        protected override string InterfaceCaption
        {
            get { return Strings.CommsBaudRate; }
        }




        protected override EncoderType[] EncoderTypes
        {
            // The same seven encoder types as in CommsBitsParameterDefinition and
            // PolePitchParameterDefinition; a new array is built on each read.
            get { return new EncoderType[] { EncoderType.ScHiper, EncoderType.EnDat, EncoderType.ScEnDat, 
                                             EncoderType.Ssi, EncoderType.Scssi, EncoderType.BiSs, EncoderType.ScBiSs }; }
        }




        internal override ICachedToolParameter CreateParameter()
        {
            // Simple factory, as in the other Standard definitions.
            return CreateSimpleFeedbackParameter();
        }
    }
}
