using FenveZa.Connect.Extensions;
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Standard
{
    internal class ResolverExcitationParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        public ResolverExcitationParameterDefinition(IDeviceParameterAccessor parameterSource, IConnectDevice parentDrive, int slotIndex, int interfaceNumber, bool isSiEncoder) : base(parameterSource, parentDrive, slotIndex, interfaceNumber, isSiEncoder) { }

        protected override string BaseParameterName { get { return "ResolverExcitation"; } }
        protected override string InterfaceCaption { get { return PIParameterCaptions.ResolverExcitationCaption; } }
        /// <summary>
        /// A new array is built on each read, so callers can't change a shared list.
        /// </summary>
        protected override EncoderType[] EncoderTypes { get { return new[] { EncoderType.Resolver }; } }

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
