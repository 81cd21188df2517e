/*
 * Describes the encoder supply voltage parameter of one position interface, the first entry the
 * basic configuration model adds. It gives a base name and caption and builds a simple feedback
 * parameter.
 */
using FenveZa.Common;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Standard
{
    internal partial class SupplyVoltageParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Must keep the five-argument form the model base passes to Activator.CreateInstance.
        /// </summary>
        public SupplyVoltageParameterDefinition(IDeviceParameterAccessor parameterSource, IConnectDevice parentDrive, int slotIndex, int interfaceNumber, 
            bool isSiEncoder) : base(parameterSource, parentDrive, slotIndex, interfaceNumber, isSiEncoder) { }

        protected override string BaseParameterName
        {
            get { return "SupplyVoltage"; }
        }

        protected override string InterfaceCaption
        {
            get { return PIParameterCaptions.SupplyVoltageCaption; }
        }

        internal override IParameter CreateParameter()
        {
            return CreateSimpleFeedbackParameter(); 
        }

    }
}
