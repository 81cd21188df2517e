using FenveZa.Connect.Extensions;
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Standard
{
    internal class NormalisationTurnsParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        public NormalisationTurnsParameterDefinition(IDeviceParameterAccessor parameterSource, IConnectDevice parentDrive, int slotIndex, int interfaceNumber, bool isSiEncoder) : base(parameterSource, parentDrive, slotIndex, interfaceNumber, isSiEncoder) { }

        protected override string BaseParameterName { get { return "NormalisationTurns"; } }
        /// <summary>
        /// The caption reads Loop Length while the device name stays NormalisationTurns; only the
        /// caption is shown to the user.
        /// </summary>
        protected override string InterfaceCaption { get { return PIParameterCaptions.NormalisationTurnsCaption;} }
        /// <summary>
        /// No encoder types are listed, so the parameter is offered for every encoder type.
        /// </summary>
        protected override EncoderType[] EncoderTypes => null;

        /// <summary>
        /// Creates a simple feedback parameter using the Base Parameter name, any provided UI captions, and the feedback types need for this parameter.
        /// </summary>
        internal override IParameter CreateParameter()
        {
            return CreateSimpleFeedbackParameter();
        }
    }
}
