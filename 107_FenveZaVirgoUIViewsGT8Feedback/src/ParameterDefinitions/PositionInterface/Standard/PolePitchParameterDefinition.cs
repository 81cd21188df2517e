/*
 * Describes the pole pitch entry of the position interface as a standard parameter pair. It hands
 * the base class a literal name, a localized caption, an encoder list and the simple factory
 * choice, and keeps no state of its own.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;




namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Standard
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.Feedback.Strings.SR;
    internal class PolePitchParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Forwards both arguments to the base constructor.
        /// </summary>
        public PolePitchParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface ) : base(viewData, positionInterface)
        { }



        protected override string BaseParameterName
        {
            get { return "PolePitch"; }
        }




        protected override string InterfaceCaption
        {
            get { return Strings.PolePitchCaption; }
        }




        protected override EncoderType[] EncoderTypes
        {
            // Same seven encoder types as CommsBaudRateParameterDefinition and
            // CommsBitsParameterDefinition; a new array is built on every read.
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
