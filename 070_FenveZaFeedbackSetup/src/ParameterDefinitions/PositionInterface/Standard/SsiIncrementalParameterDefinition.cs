using FenveZa.Connect.Extensions;
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Standard
{
    internal class SsiIncrementalParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        public SsiIncrementalParameterDefinition(IDeviceParameterAccessor parameterSource, IConnectDevice parentDrive, int slotIndex, int interfaceNumber, bool isSiEncoder) : base(parameterSource, parentDrive, slotIndex, interfaceNumber, isSiEncoder) { }

        protected override string BaseParameterName { get { return "SsiIncremental"; } }
        protected override string InterfaceCaption { get { return PIParameterCaptions.SSIIncrementalModeCaption; } }
        /// <summary>
        /// Applies to both SSI and BiSSI encoders; a new array is built on each read.
        /// </summary>
        protected override EncoderType[] EncoderTypes { get { return new[] { EncoderType.Ssi, EncoderType.BiSs }; } }


        /// <summary>
        /// Creates a simple feedback parameter using the Base Parameter name, any provided UI captions, and the feedback types need for this parameter.
        /// </summary>
        internal override IParameter CreateParameter()
        {
            // Gives null when the device has no such parameter on this interface or slot.
            return CreateSimpleFeedbackParameter();
        }
    }
}
