/*
 * Defines the linear feedback selection of the position interface as a refresh-style parameter
 * pair. It gives the base class its name, caption, encoder list and factory choice, and keeps no
 * state of its own.
 */
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;




namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Refresh
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.Feedback.Strings.SR;
    internal class LinearFeedbackParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Passes both arguments unchanged to the base constructor.
        /// </summary>
        public LinearFeedbackParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface) : base(viewData, positionInterface)
        { }




        protected override string BaseParameterName
        {
            get { return "LinearFeedback"; }
        }




        protected override string InterfaceCaption
        {
            get { return Strings.LinearFeedbackSelectCaption; }
        }




        protected override EncoderType[] EncoderTypes
        {
            get
            {
                // Rebuilt on every read; unlike the DeviceTypeParameterDefinition list, this one
                // leaves out Resolver and CommOnly.
                return new EncoderType[] {  EncoderType.Ab, EncoderType.AbServo,  EncoderType.BiSs, EncoderType.EnDat, 
                    EncoderType.Fd, EncoderType.FdServo, EncoderType.Fr, EncoderType.FrServo, EncoderType.ScEnDat, 
                    EncoderType.ScHiper, EncoderType.Scsc, EncoderType.ScServo, EncoderType.Scssi, EncoderType.SinCos, 
                    EncoderType.Ssi, EncoderType.BiSs,EncoderType.ScBiSs };

            }
        }




        internal override ICachedToolParameter CreateParameter()
        {
            // Chooses the same refresh factory as DeviceTypeParameterDefinition rather than
            // CreateSimpleFeedbackParameter.
            return CreateRefreshUiFeedbackParameter();
        }
    }
}
