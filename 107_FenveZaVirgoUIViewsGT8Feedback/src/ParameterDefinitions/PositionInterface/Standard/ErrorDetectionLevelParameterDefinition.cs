/*
 * Describes the error detection level entry of the position interface as a standard parameter
 * pair. It hands the base class a literal name, a caption from the drive encoder detection level
 * resource, an encoder list and the simple factory choice.
 */
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Parameters.Contracts;
using FenveZa.Virgo.UI.Views.GT8.Feedback.Encoders;
using FenveZa.Parameters;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ViewModels;
using FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.Base;




namespace FenveZa.Virgo.UI.Views.GT8.Feedback.ParameterDefinitions.PositionInterface.Standard
{
    using Strings = FenveZa.Virgo.UI.Views.GT8.Feedback.Strings.SR;
    internal class ErrorDetectionLevelParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Forwards both arguments to the base constructor.
        /// </summary>
        public ErrorDetectionLevelParameterDefinition(IParameters viewData, PositionInterfaceViewModel positionInterface ) : base(viewData, positionInterface)
        { }



        protected override string BaseParameterName
        {
            get { return "ErrorDetectionLevel"; }
        }




        protected override string InterfaceCaption
        {
            get { return Strings.DriveEncoderDetectionLevelCaption; }
        }




        protected override EncoderType[] EncoderTypes
        {
            get
            {
                // The same eighteen encoder types, in the same order, as
                // DeviceTypeParameterDefinition, Resolver and CommOnly included; the array is
                // rebuilt on each read.
                return new EncoderType[] { EncoderType.Ab, EncoderType.AbServo, EncoderType.BiSs, EncoderType.EnDat, EncoderType.Fd, 
                    EncoderType.FdServo, EncoderType.Fr, EncoderType.FrServo, EncoderType.ScEnDat, EncoderType.ScHiper, 
                    EncoderType.Scsc, EncoderType.ScServo, EncoderType.Scssi, EncoderType.SinCos, EncoderType.Ssi, 
                    EncoderType.Resolver, EncoderType.CommOnly,EncoderType.ScBiSs };
            }
        }




        internal override ICachedToolParameter CreateParameter()
        {
            // DeviceTypeParameterDefinition shares this list but uses the refresh factory, whereas
            // this definition uses the simple one.
            return CreateSimpleFeedbackParameter();
        }
    }
}
