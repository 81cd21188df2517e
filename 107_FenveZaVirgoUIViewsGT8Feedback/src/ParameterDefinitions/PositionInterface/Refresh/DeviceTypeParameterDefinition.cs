/*
 * Defines the device type entry of the position interface as a refresh-style parameter pair. It
 * hands the base class a literal name, a localized caption, an encoder list and a factory choice,
 * and keeps no state of its own.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;




namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Refresh
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.Feedback.Strings.SR;
    internal class DeviceTypeParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Both arguments go straight to the base constructor, and this class adds no fields.
        /// </summary>
        public DeviceTypeParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface ) : base(viewData, positionInterface)
        { }



        protected override string BaseParameterName
        {
            get { return "DeviceType"; }
        }




        protected override string InterfaceCaption
        {
            get { return Strings.DeviceTypeCaption; }
        }




        protected override EncoderType[] EncoderTypes
        {
            get
            {
                // A new array is built on every read, so a caller that edits it does not change
                // later results; this list is the same as the
                // ErrorDetectionLevelParameterDefinition list, Resolver and CommOnly included.
                return new EncoderType[] { EncoderType.Ab, EncoderType.AbServo, EncoderType.BiSs, EncoderType.EnDat, EncoderType.Fd, 
                    EncoderType.FdServo, EncoderType.Fr, EncoderType.FrServo, EncoderType.ScEnDat, EncoderType.ScHiper, 
                    EncoderType.Scsc, EncoderType.ScServo, EncoderType.Scssi, EncoderType.SinCos, EncoderType.Ssi, 
                    EncoderType.Resolver, EncoderType.CommOnly,EncoderType.ScBiSs };
            }
        }




        internal override ICachedToolParameter CreateParameter()
        {
            // Uses the refresh factory of the base class, where the Standard definitions call
            // CreateSimpleFeedbackParameter.
            return CreateRefreshUiFeedbackParameter();
        }
    }
}
