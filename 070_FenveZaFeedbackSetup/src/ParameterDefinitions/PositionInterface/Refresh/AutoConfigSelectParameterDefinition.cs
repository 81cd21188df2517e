/*
 * Describes the auto configuration select parameter of one position interface for the basic
 * configuration model. It builds a simple feedback parameter.
 */
using FenveZa.Parameters;
using FenveZa.Common;
using FenveZa.Connect.Extensions;
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Refresh
{
    internal partial class AutoConfigSelectParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        

        public AutoConfigSelectParameterDefinition(IDeviceParameterAccessor parameterSource, IConnectDevice parentDrive,
            int slotIndex, int interfaceNumber,
            bool isSiEncoder) : 
            base(parameterSource, parentDrive, slotIndex, interfaceNumber, isSiEncoder) { }

        protected override string BaseParameterName
        {
            get { return "AutoConfigSelect"; }
        }

        /// <summary>
        /// The caption comes from AutoConfigurationDisableCaption, even though the base name is
        /// AutoConfigSelect.
        /// </summary>
        protected override string InterfaceCaption
        {
            get { return PIParameterCaptions.AutoConfigurationDisableCaption; }
        }

        internal override IParameter CreateParameter()
        {
            return CreateSimpleFeedbackParameter(); 
        }
    }
}
