/*
 * Describes the device type parameter that drives EncoderTypeConfigurationModel. That model
 * matches its MnemonicCaption to an EncoderType by name or description and reads its integer value
 * as EncoderTypeIndex. When this parameter is missing or hidden, the interface is treated as
 * fixed-type.
 */
using FenveZa.Parameters;
using FenveZa.Common;
using FenveZa.Connect.Extensions;
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;
using FenveZa.FeedbackSetup.Strings;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Refresh
{
    internal partial class DeviceTypeParameterDefinition : PositionInterfaceParameterPairDefinition
    {
       

        /// <summary>
        /// Must keep the five-argument form used by Activator.CreateInstance in the model base.
        /// </summary>
        public DeviceTypeParameterDefinition(IDeviceParameterAccessor parameterSource, IConnectDevice parentDrive,
            int slotIndex, int interfaceNumber,
            bool isSiEncoder) : 
            base(parameterSource, parentDrive, slotIndex, interfaceNumber, isSiEncoder) { }

        protected override string BaseParameterName => "DeviceType";

        protected override string InterfaceCaption => SR.DeviceTypeCaption;

        internal override IParameter CreateParameter()
        {
            return CreateSimpleFeedbackParameter();
        }
    }
}
