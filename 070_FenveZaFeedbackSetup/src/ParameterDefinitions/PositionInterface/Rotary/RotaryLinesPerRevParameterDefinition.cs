/*
 * Describes the rotary lines-per-revolution parameter of one position interface for the basic
 * configuration model, built through the rotary feedback path.
 */
using FenveZa.Parameters;
using FenveZa.Common;
using FenveZa.Connect.Extensions;
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Rotary
{
    internal partial class RotaryLinesPerRevParameterDefinition : PositionInterfaceParameterPairDefinition
    {
       

        public RotaryLinesPerRevParameterDefinition(IDeviceParameterAccessor parameterSource, IConnectDevice parentDrive,
            int slotIndex, int interfaceNumber,
            bool isSiEncoder) : 
            base(parameterSource, parentDrive, slotIndex, interfaceNumber, isSiEncoder) { }

        protected override string BaseParameterName
        {
            get { return "RotaryLinesPerRev"; }
        }

        /// <summary>
        /// Unlike the non-rotary definitions shown, this one also overrides SiEncoderParameterName,
        /// giving the unprefixed name LinesPerRev beside BaseParameterName; isSiEncoder reaches the
        /// base through the constructor.
        /// </summary>
        protected override string SiEncoderParameterName
        {
            get { return "LinesPerRev"; }
        }


        protected override string InterfaceCaption
        {
            get { return PIParameterCaptions.RotaryLinesPerRevolutionCaption; }
        }


        internal override IParameter CreateParameter()
        {
            return CreateRotaryFeedbackParameter();
        }
    }
}
