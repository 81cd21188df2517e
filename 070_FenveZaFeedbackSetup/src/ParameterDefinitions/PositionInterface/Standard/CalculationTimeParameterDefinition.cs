using FenveZa.Connect.Extensions;
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;
using FenveZa.Parameters;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Standard
{
    internal partial class CalculationTimeParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// EncoderTypes is not overridden here, so it must be supplied by another part of this
        /// partial class.
        /// </summary>
        public CalculationTimeParameterDefinition(IDeviceParameterAccessor parameterSource, IConnectDevice parentDrive, int slotIndex, int interfaceNumber, bool isSiEncoder) : base(parameterSource, parentDrive, slotIndex, interfaceNumber, isSiEncoder) { }

        protected override string BaseParameterName { get { return "CalculationTime"; } }
        protected override string InterfaceCaption { get { return PIParameterCaptions.CalculationTimeCaption; } }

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
