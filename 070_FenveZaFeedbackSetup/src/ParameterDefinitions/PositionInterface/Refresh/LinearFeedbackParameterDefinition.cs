/*
 * Describes the linear-or-rotary selection parameter used by EncoderTypeConfigurationModel. Its
 * boolean value becomes IsLinear, and when the parameter is missing or hidden IsLinear reads
 * false. Changes to its value are re-raised as IsLinear changes.
 */
using FenveZa.Parameters;
using FenveZa.Common;
using FenveZa.Connect.Extensions;
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;
using FenveZa.FeedbackSetup.Strings;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Refresh
{
    internal partial class LinearFeedbackParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        
        /// <summary>
        /// Must keep the five-argument form used by Activator.CreateInstance in the model base.
        /// </summary>
        public LinearFeedbackParameterDefinition(IDeviceParameterAccessor parameterSource, IConnectDevice parentDrive,
            int slotIndex, int interfaceNumber,
            bool isSiEncoder) : 
            base(parameterSource, parentDrive, slotIndex, interfaceNumber, isSiEncoder) { }

        protected override string BaseParameterName => "LinearFeedback";

        protected override string InterfaceCaption => SR.LinearFeedbackSelectCaption;

        internal override IParameter CreateParameter()
        {
            return CreateSimpleFeedbackParameter();
        }
    }
}
