/*
 * Describes the termination select parameter of one position interface for the basic configuration
 * model. It supplies a base name and caption and builds a simple feedback parameter.
 */
using FenveZa.Common;
using FenveZa.Connect.Extensions;
using FenveZa.Parameters;
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Standard
{
    internal partial class TerminationSelectParameterDefinition : PositionInterfaceParameterPairDefinition
    {
        /// <summary>
        /// Must keep the five-argument form the model base passes to Activator.CreateInstance.
        /// </summary>
        public TerminationSelectParameterDefinition(IDeviceParameterAccessor parameterSource, IConnectDevice parentDrive, 
            int slotIndex, int interfaceNumber, 
            bool isSiEncoder) : base(parameterSource, parentDrive, slotIndex, interfaceNumber, isSiEncoder) { }

        protected override string BaseParameterName
        {
            get { return "TerminationSelect"; }
        }

        protected override string InterfaceCaption
        {
            get { return PIParameterCaptions.TerminationSelectCaption; }
        }


        internal override IParameter CreateParameter()
        {
            return CreateSimpleFeedbackParameter();
        }
    }
}
