using FenveZa.Connect.Extensions;
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Standard
{
    internal partial class AdditionalConfigurationParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Its EncoderTypes override is not in this file, so the class cannot compile on its own;
        /// the partial declaration lets it be supplied elsewhere.
        /// </summary>
        public AdditionalConfigurationParameterDefinition(IDeviceParameterAccessor parameterSource, IConnectDevice parentDrive, int slotIndex, int interfaceNumber, bool isSiEncoder) : base(parameterSource, parentDrive, slotIndex, interfaceNumber, isSiEncoder) { }

        protected override string BaseParameterName { get { return "AdditionalConfiguration"; } }
        protected override string InterfaceCaption { get { return PIParameterCaptions.AdditionalConfigurationCaption; } }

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
