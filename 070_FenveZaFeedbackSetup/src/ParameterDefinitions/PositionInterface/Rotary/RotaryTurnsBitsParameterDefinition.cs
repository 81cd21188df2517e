/*
 * Describes the rotary turns-bits parameter of one position interface for the basic configuration
 * model, built through the rotary feedback path.
 */
using FenveZa.Parameters;
using FenveZa.Common;
using FenveZa.Connect.Extensions;
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Rotary
{
    internal partial class RotaryTurnsBitsParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        public RotaryTurnsBitsParameterDefinition(IDeviceParameterAccessor parameterSource, IConnectDevice parentDrive,
            int slotIndex, int interfaceNumber,
            bool isSiEncoder) : 
            base(parameterSource, parentDrive, slotIndex, interfaceNumber, isSiEncoder) { }

        protected override string BaseParameterName
        {
            get { return "RotaryTurnsBits"; }
        }

        /// <summary>
        /// Also gives the unprefixed name TurnsBits beside RotaryTurnsBits, as the lines-per-rev
        /// definition does; the isSiEncoder flag from the constructor is passed to the base with
        /// it.
        /// </summary>
        protected override string SiEncoderParameterName
        {
            get { return "TurnsBits"; }
        }

        protected override string InterfaceCaption
        {
            get { return PIParameterCaptions.RotaryTurnBitsCaption; }
        }

        internal override IParameter CreateParameter()
        {
            return CreateRotaryFeedbackParameter();
        }
    }
}
