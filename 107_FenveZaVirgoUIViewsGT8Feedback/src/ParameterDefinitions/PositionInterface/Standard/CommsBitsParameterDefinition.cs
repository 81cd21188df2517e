/*
 * Describes the comms bits entry of the position interface as a standard parameter pair. It
 * supplies its literal name, localized caption, encoder list and simple factory choice to the base
 * class.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;




namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Standard
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.Feedback.Strings.SR;
    internal class CommsBitsParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Both arguments pass unchanged to the base constructor.
        /// </summary>
        public CommsBitsParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface ) : base(viewData, positionInterface)
        { }



        protected override string BaseParameterName
        {
            get { return "CommsBits"; }
        }




        protected override string InterfaceCaption
        {
            get { return Strings.CommsBitsCaption; }
        }




        protected override EncoderType[] EncoderTypes
        {
            // Identical to the lists in CommsBaudRateParameterDefinition and
            // PolePitchParameterDefinition; each read allocates a new array.
            get { return new EncoderType[] { EncoderType.ScHiper, EncoderType.EnDat, EncoderType.ScEnDat, 
                                             EncoderType.Ssi, EncoderType.Scssi, EncoderType.BiSs, EncoderType.ScBiSs }; }
        }




        internal override ICachedToolParameter CreateParameter()
        {
            // Builds the parameter through the simple factory.
            return CreateSimpleFeedbackParameter();
        }
    }
}
