/*
 * Supplies the resolver pole count feedback parameter, limited to resolver encoders, and gives it
 * a unit symbol; its name follows the base rule, so interface 2 gives "P2ResolverPoles" and an SI
 * encoder gives "ResolverPoles".
 */
using FenveZa.Connect.Extensions;
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;
using FenveZa.FeedbackSetup.Parameters;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Standard
{
    internal class ResolverPolesParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        public ResolverPolesParameterDefinition(IDeviceParameterAccessor parameterSource, IConnectDevice parentDrive, int slotIndex, int interfaceNumber, bool isSiEncoder) : base(parameterSource, parentDrive, slotIndex, interfaceNumber, isSiEncoder) { }

        protected override string BaseParameterName { get { return "ResolverPoles"; } }
        protected override string InterfaceCaption { get { return PIParameterCaptions.ResolverPolesCaption; } }
        protected override EncoderType[] EncoderTypes { get { return new[] { EncoderType.Resolver }; } }

        /// <summary>
        /// Creates a simple feedback parameter using the Base Parameter name, any provided UI captions, and the feedback types need for this parameter.
        /// </summary>
        internal override IParameter CreateParameter()
        {
            var param = CreateSimpleFeedbackParameter();
            var feedbackparameter = param as SimpleFeedbackParameter;

            // The created parameter is null when the accessor has no such parameter, so this check
            // lets null pass through; otherwise the symbol is set on the same instance that is
            // returned.
            if (feedbackparameter != null)
            {
                feedbackparameter.UnitSymbol = Strings.SR.ResolverPolesParameter_Symbol;
            }
            return param;
        }
    }
}
